/*
 * Each frame, after Grid2dSystem has run, destroys every entity carrying UpdateTileAsStruct, so
 * those request entities live only until this point.
 */
using CommonEcs;
using Unity.Entities;

namespace Game
{
    [UpdateAfter(typeof(Grid2dSystem))]
    public class DestroyUpdateTileAsStructSystem : ComponentSystem
    {
        private EntityQuery query;

        protected override void OnCreate()
        {
            query = GetEntityQuery(typeof(UpdateTileAsStruct));
        }

        protected override void OnUpdate()
        {
            EntityManager.DestroyEntity(query);
        }
    }
}
