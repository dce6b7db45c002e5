/*
 * Holds the adjustable animation settings for one orientation, keyed by that orientation's text
 * id: an optional alternate clip, a 2D offset and scale, and a rotation.
 */
#define CHECKED_RELEASE

using Common;
using UnityEngine;

namespace Game {
    [System.Serializable]
    public class AnimationOptionsOrientationData {

        /// <summary>
        /// Text id that AnimationOptionsData converts back to an ObjectOrientation; with no setter,
        /// it is fixed once the object is constructed or deserialized.
        /// </summary>
        [SerializeField]
        private string orientation;

        [SerializeField]
        private string alternateClip;

        [SerializeField]
        private Vector2 offset;

        [SerializeField]
        private Vector2 scale;

        [SerializeField]        
        private float rotation;

        /// <summary>
        /// Rejects an empty orientation id; the other fields keep their defaults, so offset and
        /// scale start at (0, 0) and rotation at 0.
        /// </summary>
        public AnimationOptionsOrientationData( string orientation ) {

            this.orientation = orientation;
            Assertion.AssertNotEmpty( this.orientation );
        }

        public string Orientation {
            get {
                return orientation;
            }
        }

        public string AlternateClip {
            get {
                return alternateClip;
            }

            set {
                alternateClip = value;
            }
        }

        public Vector2 Offset {
            get {
                return offset;
            }

            set {
                offset = value;
            }
        }

        public float Rotation {
            get {
                return rotation;
            }

            set {
                rotation = value;
            }
        }

        public Vector2 Scale {
            get {
                return scale;
            }

            set {
                scale = value;
            }
        }
    }
}
