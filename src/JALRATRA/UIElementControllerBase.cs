/*
 * Maps UI element enum values to UIElement instances and keeps a separate list of the ones
 * currently shown. Init initializes every mapped element, but Update only reaches elements that
 * ShowElement added and that HideElement or HideAllElements have not yet removed. The map starts
 * empty here, so entries must exist before Init or any lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace JALRATRA
{
    public class UIElementControllerBase
    {
        protected Dictionary<Enumerators.UIElementEnum, UIElement> _elements = new Dictionary<Enumerators.UIElementEnum, UIElement>();
        protected List<UIElement> _activeElements = new List<UIElement>();

        #region CYCLE_METHODS
        public virtual void Init()
        {
            foreach (UIElement pE in _elements.Values)
            {
                pE.Init();
            }
        }

        public virtual void Update()
        {
            // Looping over a copy lets an element's Update show or hide elements without breaking
            // the enumeration.
            foreach (UIElement pUE in _activeElements.ToArray())
            {
                pUE.Update();
            }
        }
        #endregion

        #region UI_ELEMENT_METHODS
        public UIElement ShowElement(Enumerators.UIElementEnum UIElement)
        {
            return ShowElement(UIElement, null);
        }

        public UIElement ShowElement(Enumerators.UIElementEnum UIElement, object data)
        {
            // The indexer throws KeyNotFoundException for an enum value with no registered
            // element.
            UIElement pE = _elements[UIElement];
            pE.Show();

            // Showing an active element calls Show again but adds no duplicate, so it still
            // updates once per frame.
            if (!_activeElements.Contains(pE))
            {
                _activeElements.Add(pE);
            }

            return pE;
        }

        public void HideElement(Enumerators.UIElementEnum UIElement)
        {
            UIElement pUE = _elements[UIElement];
            pUE.Hide();
            if (_activeElements.Contains(pUE))
                _activeElements.Remove(pUE);
        }

        public UIElement GetElement(Enumerators.UIElementEnum elementEnum)
        {
            return _elements[elementEnum];
        }
        #endregion

        public void HideAllElements()
        {
            // Takes from the front until the list is empty, hiding each active element once.
            while (_activeElements.Count != 0)
            {
                UIElement pUE = _activeElements[0];
                pUE.Hide();
                _activeElements.Remove(pUE);
            }
        }
    }
}
