/*
 * Builds a sprite-entity view for a tile item. Init first resolves the sprite id from the item's
 * orientation properties and binds the sprite wrapper to the entity of the item's sorting layer.
 * It then applies colour, pivot and sorting layer and lays out the transforms. Only after that
 * does it create the sprite entity at the view transform's final position and rotation, and then
 * notify registered observers. Recycle calls the observers' BeforeRecycle while the sprite entity
 * still exists and AfterRecycle once both the entity and the base view are recycled, so attached
 * components can follow this view's lifecycle.
 */
using UnityEngine;
using Unity.Entities;
using Unity.Mathematics;
using CommonEcs;
using Common;

namespace Game
{
    public class ObjectSpriteView : TileItemView
    {
        /// <summary>
        /// Packed sprite that renders the item; Init asserts it is assigned.
        /// </summary>
        [SerializeField] private PackedSpriteWrapper view;
        /// <summary>
        /// Forwarded to PrepareTransform as its random offset flag.
        /// </summary>
        [SerializeField] private bool randomTileOffset;
        /// <summary>
        /// Lazily cached transform of the view; filled on first use of ViewTransform.
        /// </summary>
        private Transform viewTransform;

        /// <summary>
        /// Stays null until the first AddObserver, and each Notify method returns early while it is
        /// null, so views with no observers allocate nothing.
        /// </summary>
        private SimpleList<IObjectSpriteViewObserver> observers;

        public override void Init(TileItem tileItem, string tileLayer)
        {
            base.Init(tileItem, tileLayer);

            Assertion.AssertNotNull(view, gameObject);

            PrepareView(tileItem, tileLayer);
            PrepareTransform(tileItem, transform, ViewTransform, randomTileOffset);

            Vector3 position = ViewTransform.position;

            // The render order is the negated world y, so lower objects get larger values: y = 3
            // gives -3 and y = -1 gives 1.
            view.RenderOrder = -position.y;
            // The GameObject's static flag is passed through when the entity is created.
            view.CreateSpriteEntity(position, ViewTransform.rotation, gameObject.isStatic);

            NotifyFinishInit();
        }

        /// <summary>
        /// Callable before Init, because ResolveSpriteId writes the rotation through it while Init
        /// is still running.
        /// </summary>
        public Transform ViewTransform
        {
            get
            {
                if (viewTransform == null)
                {
                    viewTransform = view.transform;
                }
                return viewTransform;
            }
        }

        /// <summary>
        /// Resolves the sprite id, asserting it is non-empty and tagging the assertion with the
        /// item id. It then binds the layer handle and sets white colour with the item's alpha, the
        /// item's pivot, the sprite and the sorting layer. These steps happen before the entity
        /// exists.
        /// </summary>
        protected virtual void PrepareView(TileItem tileItem, string tileLayer)
        {
            string spriteId = ResolveSpriteId(tileItem);

            Assertion.AssertNotEmpty(spriteId, tileItem.Data.Id);

            InitHandle(tileItem);

            Color color = ColorUtils.WHITE;
            color.a = tileItem.Data.Alpha;

            view.Color = color;
            view.Pivot = tileItem.Data.Pivot;

            view.Prepare(spriteId);
            view.SetSortingLayer(tileItem.Data.SortingLayerName);
        }
        
        private void InitHandle(TileItem tileItem)
        {
            // Looks up the sprite layer entity by the item's sorting layer name, so the sprite
            // joins that layer.
            Entity spriteLayerEntity = GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity(tileItem.Data.SortingLayerName));
            view.InitHandle(spriteLayerEntity);
        }

        public void SetSprite(string spriteId)
        {
            view.SetSprite(spriteId);
        }

        /// <summary>
        /// Resolves the id in three steps. It first reads the property named by the item's
        /// orientation. If that is empty and the orientation is RIGHT, it reuses the LEFT sprite
        /// and mirrors the view with a 180 degree y rotation; in every other case it resets the
        /// rotation to zero. If the id is still empty, it falls back to
        /// GetOppositeOrientationSprite. Example: RIGHT with no right sprite but a left sprite "a"
        /// returns "a", flipped.
        /// </summary>
        protected string ResolveSpriteId(TileItem tileItem)
        {
            string spriteId = tileItem.Data.GetProperty(tileItem.Orientation.SpriteParameterName);

            if (string.IsNullOrEmpty(spriteId) && tileItem.Orientation == ObjectOrientation.RIGHT)
            {
                spriteId = tileItem.Data.GetProperty(ObjectOrientation.LEFT.SpriteParameterName);

                Assertion.AssertNotEmpty(spriteId);
                ViewTransform.eulerAngles = new Vector3(0f, 180f, 0f);
            }
            else
            {
                ViewTransform.eulerAngles = new Vector3(0f, 0f, 0f);
            }

            if (string.IsNullOrEmpty(spriteId))
            {
                spriteId = tileItem.GetOppositeOrientationSprite();
            }

            return spriteId;
        }
        
        /// <summary>
        /// Same resolution applied to the item already held by the base view, including its
        /// rotation side effect.
        /// </summary>
        public string ResolveSpriteId()
        {
            return ResolveSpriteId(TileItem);
        }

        /// <summary>
        /// Observers see BeforeRecycle while the sprite entity still exists and AfterRecycle only
        /// after the entity is destroyed and the base view is recycled.
        /// </summary>
        public override void Recycle()
        {
            NotifyBeforeRecycle();
        
            view.DestroySpriteEntity();
            base.Recycle();

            NotifyAfterRecycle();
        }

        /// <summary>
        /// Duplicates are not checked, so an observer added twice is notified twice.
        /// </summary>
        public void AddObserver(IObjectSpriteViewObserver observer)
        {
            if (observers == null)
            {
                observers = new SimpleList<IObjectSpriteViewObserver>(1);
            }

            observers.Add(observer);
        }

        /// <summary>
        /// Observers are called in the order they were added.
        /// </summary>
        private void NotifyFinishInit()
        {
            if (observers == null)
            {
                return;
            }

            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].OnFinishInit();
            }
        }
        
        private void NotifyBeforeRecycle()
        {
            if (observers == null)
            {
                return;
            }

            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].BeforeRecycle();
            }
        }
        
        private void NotifyAfterRecycle()
        {
            if (observers == null)
            {
                return;
            }

            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].AfterRecycle();
            }
        }
    }
}
