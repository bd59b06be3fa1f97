// Stand-in for PigeonCoopToolkit's trail renderer: nothing is drawn; it keeps whether it emits
// and how long its points live.
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    [Serializable]
    public class PCTrailRendererData
    {
        public float Lifetime = 1f;
    }

    public class SmoothTrail : MonoBehaviour
    {
        public bool Emit = true;
        public PCTrailRendererData TrailData = new PCTrailRendererData();

        /// <summary>How often the trail was cleared.</summary>
        public int Clears { get; private set; }

        public void ClearSystem(bool emitState)
        {
            Clears++;
            Emit = emitState;
        }
    }
}
