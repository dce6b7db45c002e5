/*
 * Component holding the references used for animation options: the data pool, the hands Animation,
 * a source object, and the clip id and orientation currently picked. It only stores these values
 * and exposes them through properties for other code to read and set.
 */
#define CHECKED_RELEASE

using Common;
using UnityEngine;

namespace Game {
    public class AnimationOptionsDataPoolMount : AcademiaComponent {

        [SerializeField]
        private AnimationOptionsDataPool dataPool;

        /// <summary>
        /// HideInInspector keeps the field serialized with the component while hiding it from the
        /// Inspector, so the chosen clip id persists even though it is not edited there.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string clipId;

        [HideInInspector]
        [SerializeField]
        private string orientation;

        public string Orientation {
            get {
                return orientation;
            }

            set {
                orientation = value;
            }
        }

        public string ClipId {
            get {
                return clipId;
            }

            set {
                clipId = value;
            }
        }

        [SerializeField]
        private UnityEngine.Animation handsAnimation;

        [SerializeField]
        private UnityEngine.GameObject animationSource;

        public UnityEngine.Animation HandsAnimation {
            get {
                return handsAnimation;
            }
        }

        public AnimationOptionsDataPool DataPool {
            get {
                return dataPool;
            }
        }

        public UnityEngine.GameObject AnimationSource {
            get {
                return animationSource;
            }
        }

        public void ResetHands() {
        }
    }
}
