/*
 * Shared static queries. A component registers a provider in its Awake, as LotHandler and
 * RoomLabelingHandler do, and callers anywhere run Execute to get the answer without holding that
 * component. Queries declared with one type argument are executed with no parameter. Those with
 * two take the first as the parameter and give the second as the result.
 */
using System.Collections.Generic;
using Common;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    public static class GameQueries
    {
        public static readonly Query<bool> ALLOW_ZONE_NAME = new Query<bool>();
        /// <summary>
        /// Provided by LotHandler from its serialized exit tiles; GET_OUTSIDE_MAP_POSITION builds
        /// its answer on the same tiles.
        /// </summary>
        public static readonly Query<HorizontalDirection, int2> GET_EXIT_TILE_POSITION = new Query<HorizontalDirection, int2>();
        public static readonly Query<Maybe<Entity>> GET_GRID_ENTITY = new Query<Maybe<Entity>>();
        public static readonly Query<int> GET_LOT_MAX_POS_X = new Query<int>();
        public static readonly Query<int> GET_LOT_MAX_POS_Y = new Query<int>();
        public static readonly Query<ObjectName, int> GET_OBJECT_COUNT = new Query<ObjectName, int>();
        public static readonly Query<IReadOnlyList<string>> GET_OBJECT_NAMES_WITH_DURABILITY = new Query<IReadOnlyList<string>>();
        public static readonly Query<IReadOnlyList<string>> GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE = new Query<IReadOnlyList<string>>();
        public static readonly Query<IReadOnlyList<string>> GET_OBJECT_NAMES_WITH_WATER_FINANCE = new Query<IReadOnlyList<string>>();
        public static readonly Query<HorizontalDirection, Vector3> GET_OUTSIDE_MAP_POSITION = new Query<HorizontalDirection, Vector3>();
        public static readonly Query<float> GET_SECONDS_PER_GAME_MINUTE = new Query<float>();
        public static readonly Query<GetSpriteLayerEntity, Entity> GET_SPRITE_LAYER_ENTITY = new Query<GetSpriteLayerEntity, Entity>();
        /// <summary>
        /// Given a room label with its timestamp; RoomLabelingHandler answers it from its labeling
        /// strategy.
        /// </summary>
        public static readonly Query<IsIndoor, bool> IS_INDOOR = new Query<IsIndoor, bool>();
        public static readonly Query<IsRoomLabelingSync, bool> IS_ROOM_LABELING_SYNC = new Query<IsRoomLabelingSync, bool>();
        public static readonly Query<bool> IS_ZONE_EDIT_MODE = new Query<bool>();
    }
}
