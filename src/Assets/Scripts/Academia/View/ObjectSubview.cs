/*
 * Manages extra sprites attached to an object sprite view. Each subview has its own transform and
 * a placement for each orientation: a local position and a z rotation. In Awake the component
 * registers as an observer of the ObjectSpriteView. When that view finishes Init, it binds every
 * subview to the same sprite layer entity and hides them all. After the view is recycled, it
 * destroys their sprite entities. Callers show or hide subviews by index or name, read their
 * positions for the current orientation, and find the subview nearest to a character.
 */
using System;
using CommonEcs;
using Unity.Entities;
using UnityEngine;
using Common;

namespace Game
{
    [RequireComponent(typeof(TileItemView))]
    public class ObjectSubview : AcademiaComponent, IObjectSpriteViewObserver
    {
        /// <summary>
        /// One attachable sprite. It has a name, its own transform, a packed sprite and a list of
        /// per-orientation placements.
        /// </summary>
        [Serializable]
        public class Subview
        {
            [SerializeField] private string name;
            [SerializeField] private Transform viewTransform;
            [SerializeField] private PackedSpriteWrapper packedSprite;
            /// <summary>
            /// Entries are matched against an orientation's TextId.
            /// </summary>
            [SerializeField] private OrientationEntry[] orientations; 

            /// <summary>
            /// A subview without a packed sprite is skipped.
            /// </summary>
            public void InitHandle(Entity spriteLayerEntity)
            {
                if (packedSprite != null)
                {
                    packedSprite.InitHandle(spriteLayerEntity);
                }
            }
            
            /// <summary>
            /// Places the transform for the orientation first, so a newly created entity starts at
            /// that spot. If an entity already exists, only its sprite is swapped. Otherwise one is
            /// created as static, with render order equal to the negated world y. The GameObject is
            /// activated last.
            /// </summary>
            public void Show(ObjectOrientation orientation, string spriteId)
            {                
                ApplyTransform(orientation);
                
                // Unlike InitHandle and Hide, Show requires a packed sprite.
                Assertion.AssertNotNull(packedSprite);

                if (packedSprite.SpriteEntityExists)
                {
                    packedSprite.SetSprite(spriteId);
                }
                else
                {
                    Vector3 position = ViewTransform.position;

                    packedSprite.RenderOrder = -position.y;

                    packedSprite.Prepare(spriteId);
                    packedSprite.CreateSpriteEntity(position, ViewTransform.rotation, true);
                }

                viewTransform.gameObject.Activate();
            }
            
            /// <summary>
            /// The entry is used without a null check, so every orientation passed here needs a
            /// matching entry in orientations.
            /// </summary>
            public void ApplyTransform(ObjectOrientation orientation)
            {
                OrientationEntry entry = GetOrientationEntry(orientation);
                
                viewTransform.localPosition = entry.LocalPosition;
                viewTransform.SetLocalZEulerAngle(entry.Rotation);
            }

            /// <summary>
            /// Linear search in which the first entry whose string equals the orientation's TextId
            /// wins; returns null when none match.
            /// </summary>
            public OrientationEntry GetOrientationEntry(ObjectOrientation orientation)
            {
                for (int i = 0; i < orientations.Length; i++)
                {
                    if (orientation.TextId.EqualsFast(orientations[i].Orientation))
                    {
                        return orientations[i];
                    }
                }

                return null;
            }
            
            /// <summary>
            /// Hiding destroys the sprite entity rather than just hiding it, so the next Show
            /// creates a new one. Null fields are tolerated.
            /// </summary>
            public void Hide()
            {
                if (packedSprite != null)
                {
                    packedSprite.DestroySpriteEntity();
                }

                if (viewTransform != null)
                {
                    viewTransform.gameObject.Deactivate();
                }
            }

            public string Name => name;

            public Transform ViewTransform => viewTransform;

            public Vector3 ViewPosition => viewTransform.position;

            /// <summary>
            /// Same as Hide but leaves the GameObject's active state untouched.
            /// </summary>
            public void DestroySpriteEntity()
            {
                if (packedSprite != null)
                {
                    packedSprite.DestroySpriteEntity();
                }
            }
        }

        /// <summary>
        /// Placement of a subview for one orientation text id: a local position and a local z euler
        /// angle.
        /// </summary>
        [Serializable]
        public class OrientationEntry
        {
            [SerializeField] private string orientation;
            [SerializeField] private Vector3 localPosition;
            [SerializeField] private float rotation;

            public string Orientation => orientation;

            public Vector3 LocalPosition
            {
                get { return localPosition; }
                set { localPosition = value; }
            }
            
            public float Rotation
            {
                get { return rotation; }
                set { rotation = value; }
            }
        }
        
        /// <summary>
        /// Main view this component follows; Awake asserts it and registers as its observer.
        /// </summary>
        [SerializeField] private ObjectSpriteView spriteView;
        [SerializeField] private Subview[] subviews;

        private void Awake()
        {
            Assertion.AssertNotNull(spriteView);
            
            // Registration links this component to the view's NotifyFinishInit and recycle
            // notifications.
            spriteView.AddObserver(this);
        }

        /// <summary>
        /// Resetting hides every subview, which also destroys their sprite entities.
        /// </summary>
        public override void ResetStates()
        {
            base.ResetStates();
            HideAll();
        }

        public void OnFinishInit()
        {
            // Uses the same sorting-layer lookup as the main view, so subviews join the same
            // sprite layer.
            Entity spriteLayerEntity = GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity(spriteView.TileItem.Data.SortingLayerName));

            for (int i = 0; i < subviews.Length; i++)
            {
                subviews[i].InitHandle(spriteLayerEntity);
            }

            // Each subview starts inactive and without an entity until Show is called.
            HideAll();
        }

        public void BeforeRecycle()
        {
        }

        /// <summary>
        /// Only the entities are destroyed; the subview GameObjects keep their active state.
        /// </summary>
        public void AfterRecycle()
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                subviews[i].DestroySpriteEntity();
            }
        }

        private void HideAll()
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                subviews[i].Hide();
            }
        }

        /// <summary>
        /// Uses the tile item's current orientation; the index is not range-checked.
        /// </summary>
        public void Show(int index, string spriteId)
        {
            subviews[index].Show(Orientation, spriteId);
        }

        /// <summary>
        /// Computed from the main view's cached position plus the entry's local offset, without
        /// moving the subview. Example: view at (10, 5, 0) with an entry at (0.5, 1, 0) gives
        /// (10.5, 6, 0).
        /// </summary>
        public Vector3 GetSubviewPosition(int index)
        {
            Subview subview = subviews[index];
            OrientationEntry entry = subview.GetOrientationEntry(Orientation);
            
            return spriteView.CachedTransform.position + entry.LocalPosition;
        }

        public ObjectOrientation Orientation => spriteView.TileItem.Orientation;

        public void Hide(int index)
        {
            subviews[index].Hide();
        }
        
        public int Count => subviews.Length;

        public Subview GetAt(int index)
        {
            return subviews[index];
        }

        /// <summary>
        /// Returns the first subview with an equal name, or null when none match.
        /// </summary>
        public Subview GetSubviewByName(string name)
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                if (name.EqualsFast(subviews[i].Name))
                {
                    return subviews[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Hides only the first subview with that name and does nothing if none match.
        /// </summary>
        public void Hide(string subviewName)
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                if (subviewName.EqualsFast(subviews[i].Name))
                {
                    subviews[i].Hide();
                    return;
                }
            }
        }

        /// <summary>
        /// For each subview, the transform is first moved to its entry position for the given
        /// orientation, so the world position reflects that orientation. Squared distances are then
        /// compared. The subviews stay at those positions afterwards. Returns -1 when there are no
        /// subviews, and the strict comparison keeps the earlier index on ties. Example: squared
        /// distances 4, 1 and 1 give index 1.
        /// </summary>
        public int GetIndexOfNearestSubview(Vector3 characterPosition, ObjectOrientation orientation)
        {
            float minimumDistance = float.MaxValue;
            int nearestSubviewIndex = -1;

            for (int i = 0; i < Count; i++)
            {
                Subview subview = GetAt(i);
                OrientationEntry entry = subview.GetOrientationEntry(orientation);

                subview.ViewTransform.localPosition = entry.LocalPosition;

                float distance = (subview.ViewTransform.position - characterPosition).sqrMagnitude;

                if (distance < minimumDistance)
                {
                    minimumDistance = distance;
                    nearestSubviewIndex = i;
                }
            }

            return nearestSubviewIndex;
        }
    }
}
