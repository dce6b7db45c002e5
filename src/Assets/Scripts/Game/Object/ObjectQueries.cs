/*
 * Shared query that maps an integer id to an optional ObjectData, so an unknown id yields an empty
 * Option.
 */
using RTree;
using Common;

namespace Game
{
    public static class ObjectQueries
    {
        public static readonly Query<int, Option<ObjectData>> GET_OBJECT_BY_ID = new Query<int, Option<ObjectData>>();
    }
}
