using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

namespace Game
{
    public class SpriteLayerEntityHandler : AcademiaComponent
    {
        private readonly Dictionary<string, Entity> entityMap = new Dictionary<string, Entity>();

        private void Awake()
        {
            GameQueries.GET_SPRITE_LAYER_ENTITY.RegisterProvider(ResolveEntity);
        }

        private Entity ResolveEntity(GetSpriteLayerEntity parameter)
        {
            if (!entityMap.TryGetValue(parameter.sortingLayerName, out Entity entity))
            {
                entity = World.DefaultGameObjectInjectionWorld.EntityManager.CreateEntity();
                entityMap[parameter.sortingLayerName] = entity;
            }

            return entity;
        }
    }
}
