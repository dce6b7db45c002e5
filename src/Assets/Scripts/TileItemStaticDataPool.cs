/*
 * Pool of item data that answers GetTileItemStaticData queries by ItemId. The resolver is
 * registered in Awake after base.Awake and removed in OnDestroy.
 */
using Common;
using Common.Query;

namespace Game
{
    public class TileItemStaticDataPool : DataClassPool<TileItemStaticData>
    {
        public const string RESOLVER_NAME = "GetTileItemStaticData";

        public override void Awake()
        {
            base.Awake();
            QuerySystem.RegisterResolver(RESOLVER_NAME, delegate(IQueryRequest request)
            {
                // A missing or non-string ItemId becomes null before reaching Find.
                string itemId = request.GetParameter("ItemId") as string;
                return Find(itemId);
            });
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver(RESOLVER_NAME);
        }
    }
}
