/*
 * Lets an object view switch between named modes, each with its own sprite per orientation.
 * ResetStates applies the configured default mode. SetMode looks up a mode by id and sets the
 * sprite for the item's current orientation, falling back to other sprites when that orientation
 * has none.
 */
using System;
using Common;
using UnityEngine;

namespace Game {
    
    public class MultipleModeTileItemView : ObjectTileItemView {

        [SerializeField]
        private string defaultMode;
        
        [SerializeField]
        private Mode[] modes;

        public Mode[] Modes {
            get {
                return modes;
            }
        }

        public string DefaultMode {
            get {
                return defaultMode;
            }
        }

        public override void ResetStates() {
            base.ResetStates();
            // An empty default skips SetMode, which leaves the sprite as it is.
            if ( !String.IsNullOrEmpty( DefaultMode ) ) {
                SetMode( DefaultMode );
            }
        }

        /// <summary>
        /// Only the first mode whose id matches is applied; an unknown name leaves the current
        /// sprite unchanged.
        /// </summary>
        public virtual void SetMode( string modeName ) {
            for ( int i = 0; i < Modes.Length; i++ ) {
                var mode = Modes[ i ];
                if ( modeName.EqualsFast( mode.Id ) == false ) {
                    continue;
                }
                
                string spriteId = mode.GetSpriteId( TileItem.Orientation );

                // By default right orientation should show left orientation
                if ( String.IsNullOrEmpty( spriteId ) && TileItem.Orientation == ObjectOrientation.RIGHT ) {
                    spriteId = mode.GetSpriteId( ObjectOrientation.LEFT );
                }
                // The last fallback is the item's opposite-orientation sprite. The assertion then
                // requires some sprite id and reports the orientation's parameter name if none was
                // found.
                if ( String.IsNullOrEmpty( spriteId ) ) {
                    spriteId = TileItem.GetOppositeOrientationSprite();
                }

                Assertion.AssertNotEmpty( spriteId, TileItem.Orientation.SpriteParameterName );
                SetSprite( spriteId );

                break;
            }
        }

        [Serializable]
        public class Mode {
            [SerializeField]
            private string id;
            
            [SerializeField]
            private OrientationSpriteEntry[] orientationSprites;

            public string Id {
                get {
                    return id;
                }
            }

            public OrientationSpriteEntry[] OrientationSprites {
                get {
                    return orientationSprites;
                }
            }
            
            /// <summary>
            /// Compares the orientation's SpriteParameterName with each entry's orientation string
            /// and returns the first matching sprite id. It returns null when nothing matches,
            /// which lets SetMode fall back.
            /// </summary>
            public string GetSpriteId( ObjectOrientation orientation ) {

                for ( int i = 0; i < OrientationSprites.Length; ++i ) {
                    var entry = OrientationSprites[ i ];
                    
                    if ( orientation.SpriteParameterName.EqualsFast( entry.Orientation ) ) {
                        return entry.SpriteId;
                    }
                }

                return null;
            }
        }
        
        [Serializable]
        public class OrientationSpriteEntry {
            [SerializeField]
            private string orientation;
            
            [SerializeField]
            private string spriteId;

            public string Orientation {
                get {
                    return orientation;
                }
            }

            public string SpriteId {
                get {
                    return spriteId;
                }
            }
        }
    }
}
