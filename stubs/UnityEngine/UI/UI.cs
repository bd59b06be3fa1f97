// Stand-in for the Unity engine (UnityEngine.UI): the UI components the scripts fetch, holding
// their values; nothing is drawn. Clicks, slides and toggles come from the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field, so values outside 0 to 1 stay as set, whereas Unity clamps
        /// fillAmount to that range.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        float _value;

        /// <summary>Clamped to the range; a change raises onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool _isOn;

        /// <summary>A change raises onValueChanged; turning on switches the others of its group off.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (value == _isOn) return;
                _isOn = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        /// <summary>
        /// This stub never reads the flag, so any toggle can be switched off and leave the group
        /// with none on. Unity keeps the last toggle on unless the flag is true.
        /// </summary>
        public bool allowSwitchOff;

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in Members().Where(t => t != on && t.isOn)) t.isOn = false;
        }

        IEnumerable<Toggle> Members()
        {
            return Runtime.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this).ToArray();
        }
    }
}
