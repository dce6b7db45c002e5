/*
 * Wraps a particle system attached to an object, reusing ObjectSubview's orientation entries to
 * choose its local position, and forwards Play and Stop to the system.
 */
using Common;
using UnityEngine;

namespace Game
{
    public class ParticleEffectSubview : AcademiaComponent
    {
        [SerializeField] private ParticleSystem particleEffect;
        [SerializeField] private ObjectSubview.OrientationEntry[] orientationEntries;

        /// <summary>
        /// Cached in Awake, so SetOrientation needs Awake to have run.
        /// </summary>
        private Transform selfTransform;

        private void Awake()
        {
            Assertion.AssertNotNull(particleEffect);

            selfTransform = transform;
        }

        /// <summary>
        /// The first entry matching the orientation's TextId sets the local position, and its
        /// rotation is not used. With no match, the position stays unchanged.
        /// </summary>
        public void SetOrientation(ObjectOrientation orientation)
        {
            for (int i = 0; i < orientationEntries.Length; i++)
            {
                if (orientation.TextId.EqualsFast(orientationEntries[i].Orientation))
                {
                    selfTransform.localPosition = orientationEntries[i].LocalPosition;
                    return;
                }
            }
        }
        
        public void Play()
        {
            particleEffect.Play();
        }

        public void Stop()
        {
            particleEffect.Stop();
        }
    }
}
