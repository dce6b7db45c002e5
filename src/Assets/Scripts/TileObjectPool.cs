/*
 * Exposes a PrefabManager through the query system. Awake registers a "RequestTileObject" resolver
 * that asks the pool for an object by name, and OnDestroy removes it. The static RequestTileObject
 * builds that query, so callers need no reference to this component.
 */
using UnityEngine;
using Common;
using Common.Query;

namespace Game
{
    internal class TileObjectPool : MonoBehaviour
    {
        [SerializeField] private PrefabManager pool;
        
        private void Awake()
        {
            Assertion.AssertNotNull(pool);
            QuerySystem.RegisterResolver("RequestTileObject",
                (request) =>
                {
                    var name = request.GetParameter("Name") as string;
                    return pool.Request(name);
                });
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver("RequestTileObject");
        }

        public static GameObject RequestTileObject(string name)
        {
            // Works only while an instance of this component is alive, because the resolver is
            // registered and removed with it.
            var request = QuerySystem.Start("RequestTileObject");
            request.AddParameter("Name", name);
            return QuerySystem.Complete<GameObject>(request);
        }
    }
}
