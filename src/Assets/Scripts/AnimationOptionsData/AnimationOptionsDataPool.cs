/*
 * Keeps every AnimationOptionsData in a ScriptableObject list and serves lookups by clip id
 * through a map that is filled from the list on first use.
 */
#define CHECKED_RELEASE

using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game {
    [CreateAssetMenu( menuName = "Game/AnimationOptionsDataPool" )]
    public class AnimationOptionsDataPool : ScriptableObject {

        [SerializeField]
        private List<AnimationOptionsData> optionsList = new List<AnimationOptionsData>();
        private readonly Dictionary<string, AnimationOptionsData> optionsMap = new Dictionary<string, AnimationOptionsData>();

        private void PopulateMap() {
            for ( int i = 0; i < optionsList.Count; ++i ) {
                optionsMap[ optionsList[i].ClipId ] = optionsList[i];
            }
        }

        public AnimationOptionsData Get( string clipId ) {
            if ( optionsMap.Count == 0 ) {
                PopulateMap();
            }

            return optionsMap.Find( clipId );
        }

        /// <summary>
        /// Get runs first and fills the map from the list if it is empty, so adding the new entry
        /// cannot leave the map holding only that entry; the assertion requires the clip id to be
        /// absent.
        /// </summary>
        public AnimationOptionsData Add( string clipId ) {
            Assertion.Assert( Get( clipId ) == null );

            var newData = new AnimationOptionsData( clipId );

            optionsList.Add( newData );
            optionsMap[ clipId ] = newData;

            return newData;
        }
    }

}
