/*
 * Stores per-clip animation settings with one entry for each of the four orientations. They are
 * serialized as a list and looked up through a dictionary keyed by ObjectOrientation. The
 * dictionary is rebuilt from the list on the first lookup, so entries loaded from serialized data
 * become reachable without a setup call.
 */
#define CHECKED_RELEASE

using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game {
    [System.Serializable]
    public class AnimationOptionsData {
        [SerializeField]
        private string clipId;

        [SerializeField]
        private List<AnimationOptionsOrientationData> orientationEntries = new List<AnimationOptionsOrientationData>();
        /// <summary>
        /// Filled by PopulateEntries, which converts each entry's orientation text id to its
        /// ObjectOrientation key; a later entry with the same orientation replaces an earlier one.
        /// </summary>
        private Dictionary<ObjectOrientation, AnimationOptionsOrientationData> entriesMap = new Dictionary<ObjectOrientation, AnimationOptionsOrientationData>();

        public AnimationOptionsData( string clipId ) {
            this.clipId = clipId;

            orientationEntries.Add( new AnimationOptionsOrientationData( ObjectOrientation.DOWN.TextId ) );
            orientationEntries.Add( new AnimationOptionsOrientationData( ObjectOrientation.UP.TextId ) );
            orientationEntries.Add( new AnimationOptionsOrientationData( ObjectOrientation.LEFT.TextId ) );
            orientationEntries.Add( new AnimationOptionsOrientationData( ObjectOrientation.RIGHT.TextId ) );
        }

        private void PopulateEntries() {
            entriesMap = new Dictionary<ObjectOrientation, AnimationOptionsOrientationData>();

            for ( int i = 0; i < orientationEntries.Count; ++i ) {
                var orientationData = orientationEntries[i];
                var convertedOrientation = ObjectOrientation.Convert( orientationData.Orientation );

                entriesMap[ convertedOrientation ] = orientationData;
            }
        }

        /// <summary>
        /// Rebuilds the map when it is null or empty, then indexes it directly, so an orientation
        /// with no entry throws KeyNotFoundException instead of returning null.
        /// </summary>
        public AnimationOptionsOrientationData GetOrientationData( ObjectOrientation orientation ) {
            if ( entriesMap == null || entriesMap.Count == 0 ) {
                PopulateEntries();
            }

            return entriesMap[ orientation ];
        }

        public string ClipId {
            get {
                return clipId;
            }
        }
    }
}
