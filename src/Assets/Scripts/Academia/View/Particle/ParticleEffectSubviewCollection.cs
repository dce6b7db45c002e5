/*
 * Indexes child particle effect subviews by their GameObject names in Awake, lets callers fetch
 * them by name, and stops every effect when states are reset.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    public class ParticleEffectSubviewCollection : AcademiaComponent
    {
        [SerializeField] private ParticleEffectSubview[] subviews;

        /// <summary>
        /// Filled in Awake; if two subviews share a GameObject name, the later one in the array
        /// replaces the earlier.
        /// </summary>
        private Dictionary<string, ParticleEffectSubview> map = new Dictionary<string, ParticleEffectSubview>();
        
        private void Awake()
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                map[subviews[i].gameObject.name] = subviews[i];
            }
        }

        /// <summary>
        /// Each effect is stopped, but none are removed from the map.
        /// </summary>
        public override void ResetStates()
        {
            base.ResetStates();

            for (int i = 0; i < subviews.Length; i++)
            {
                subviews[i].Stop();
            }
        }

        /// <summary>
        /// Looks up by the GameObject name captured in Awake; renames after Awake are not
        /// reflected.
        /// </summary>
        public ParticleEffectSubview Get(string name)
        {
            return map.Find(name);
        }
    }
}
