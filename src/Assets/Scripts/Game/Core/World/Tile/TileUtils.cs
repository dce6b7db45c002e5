/*
 * Static helpers for tile lookup, pathfinding requests, layout geometry and grid distances. Tile
 * lookups go through a TileGrid that is fetched once from the "GetTileGrid" query and then cached.
 * Lookups by coordinate, world position or vector come in two forms: one returns a Tile that may
 * be null, the other wraps it in an Option. Path requests are not solved here; they fill shared
 * signals with named parameters and dispatch them. The many private structs adapt plain delegates
 * to the Option matcher interfaces. This lets MatchTile and the path and object checks run code
 * only when a tile is present, with a fallback value when it is not.
 */
using ShadowStar.AStar;
using Unity.Mathematics;
using UnityEngine;
using Common;
using Common.Query;

namespace Game
{
    public static class TileUtils
    {
        /// <summary>
        /// Read by CanReachByConnection; while it is false, no pair of tiles counts as connected.
        /// </summary>
        private static readonly BoolGameVariable TILE_CONNECTION_LABELING_ENABLED = new BoolGameVariable("TileConnectionLabelingEnabled");
        
        private static TileGrid GRID;
        /// <summary>
        /// Queries the grid lazily on first access and caches it once the result is non-null. A
        /// null result is not cached, so the next access queries again.
        /// </summary>
        public static TileGrid Grid
        {
            get
            {
                if (GRID == null)
                {
                    GRID = ResolveTileGrid();
                }

                return GRID;
            }
        }

        public static Tile ResolveTile(int x, int y)
        {
            return Grid.GetTile(x, y);
        }

        /// <summary>
        /// Turns a null tile from the grid into NONE, so callers can branch through Option matching
        /// instead of null checks.
        /// </summary>
        public static Option<Tile> ResolveTileAsOption(int x, int y)
        {
            Tile tileResult = ResolveTile(x, y);
            return tileResult == null ? Option<Tile>.NONE : Option<Tile>.Some(tileResult);
        }

        public static Option<Tile> ResolveTileAsOption(int2 position)
        {
            return ResolveTileAsOption(position.x, position.y);
        }

        public static Tile ResolveTile(Vector3 position)
        {
            return Grid.ResolveTileAtWorld(position);
        }

        public static Option<Tile> ResolveTileAsOption(Vector3 position)
        {
            Tile result = ResolveTile(position);
            if (result == null)
            {
                return Option<Tile>.NONE;
            }

            return Option<Tile>.Some(result);
        }

        public static Option<Tile> ResolveTileAsOption(Common.Math.IntVector2 position)
        {
            Tile result = ResolveTile(position);
            if (result == null)
            {
                return Option<Tile>.NONE;
            }

            return Option<Tile>.Some(result);
        }

        public static TileGrid ResolveTileGrid()
        {
            return QuerySystem.Query<TileGrid>("GetTileGrid");
        }

        public static Tile ResolveTile(Common.Math.IntVector2 pos)
        {
            return ResolveTile(pos.x, pos.y);
        }

        public static Tile ResolveTile(int2 pos)
        {
            return ResolveTile(pos.x, pos.y);
        }

        public static TileItemStaticData ResolveStaticData(string tileItemId)
        {
            return TileItemStaticData.Resolve(tileItemId);
        }

        /// <summary>
        /// Fills the shared RESOLVE_PATH signal and dispatches it. Parameters are cleared first so
        /// values from an earlier request cannot carry over. The path object is passed in, so
        /// whatever handles the signal writes its result there.
        /// </summary>
        public static void ResolvePath(AStarPath<Tile> path, Tile start, Tile destination, Reachability<Tile> reachability)
        {
            Common.Signal.Signal signal = GameSignals.RESOLVE_PATH;
            signal.ClearParameters();
            signal.AddParameter("Path", path);
            signal.AddParameter("Start", start);
            signal.AddParameter("Destination", destination);
            signal.AddParameter("Reachability", reachability);
            signal.Dispatch();
        }

        public static void ResolvePathWithGoalIdentifier(AStarPath<Tile> path, Tile start, GoalIdentifier<Tile> goalIdentifier, Option<Reachability<Tile>> reachability)
        {
            Common.Signal.Signal signal = GameSignals.RESOLVE_PATH_WITH_GOAL_IDENTIFIER;
            signal.ClearParameters();
            signal.AddParameter("Path", path);
            signal.AddParameter("Start", start);
            signal.AddParameter("GoalIdentifier", goalIdentifier);
            // Adds the Reachability parameter only when one is given. Because the signal was
            // cleared above, a NONE leaves that key out completely.
            reachability.Match<AddReachabilityParameter>(new AddReachabilityParameter(signal));
            signal.Dispatch();
        }

        private readonly struct AddReachabilityParameter : IOptionMatcher<Reachability<Tile>>
        {
            private readonly Common.Signal.Signal signal;

            public AddReachabilityParameter(Common.Signal.Signal signal)
            {
                this.signal = signal;
            }

            public void OnSome(Reachability<Tile> reachability)
            {
                signal.AddParameter("Reachability", reachability);
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// Averages the centres of every tile that the layout marks with the IMAGE flag, offset
        /// from minTile's cell. For example, two flagged tiles centred at x 0.5 and 1.5 give x 1.0.
        /// The layout must flag at least one tile, as the assertion checks, or the division would
        /// use a zero count.
        /// </summary>
        public static Vector3 ResolveImageCenter(Tile minTile, TileItemLayout layout)
        {
            Vector3 result = new Vector3();
            int count = 0;
            TileGrid grid = minTile.Grid;
            for (int x = 0; x < layout.Width; x++)
            {
                for (int y = 0; y < layout.Height; y++)
                {
                    int flagValue = layout.GetFlagValue(x, y);
                    if ((flagValue & TileItemLayout.IMAGE) == 0)
                    {
                        continue;
                    }
                    count++;

                    Tile tile = grid.GetTile(minTile.Cell.x + x, minTile.Cell.y + y);
                    result += tile.Cell.centerWorldPosition;
                }
            }
            
            Assertion.Assert(count > 0);
            return result / count;
        }


        /// <summary>
        /// Scans column by column, with x outer and y inner, and stops at the first cell whose
        /// flags include an occupying item. It sets result's x and y to minPos plus that offset. If
        /// no cell matches, result is left as it was.
        /// </summary>
        public static void ResolveFirstOccupyTile(Common.Math.IntVector2 minPos, Common.Math.IntVector2 result,
            TileItemLayout layout)
        {
            for (int x = 0; x < layout.Width; x++)
            {
                for (int y = 0; y < layout.Height; y++)
                {
                    int flagValue = layout.GetFlagValue(x, y);
                    if (TileItemLayout.ContainsOccupyItem(flagValue))
                    {
                        result.x = minPos.x + x;
                        result.y = minPos.y + y;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Two tiles count as connected only if both labels come from the same labelling pass,
        /// shown by equal timestamps, and the labels match. A label from an older pass is never
        /// compared with a newer one. When labelling is off, the result is always false.
        /// </summary>
        public static bool CanReachByConnection(Tile start, Tile end)
        {
            if (TILE_CONNECTION_LABELING_ENABLED.Value)
            {
                return (start.ConnectionLabelTimestamp == end.ConnectionLabelTimestamp)
                && start.ConnectionLabel == end.ConnectionLabel;
            }

            return false;
        }

        /// <summary>
        /// Counts steps when diagonal moves cost the same as straight ones, i.e. the larger axis
        /// difference: (0,0) to (3,5) gives 5.
        /// </summary>
        public static int TravelDistance(Common.Math.IntVector2 a, Common.Math.IntVector2 b)
        {
            int xDistance = Mathf.Abs(b.x - a.x);
            int yDistance = Mathf.Abs(b.y - a.y);

            return Mathf.Max(xDistance, yDistance);
        }

        /// <summary>
        /// Prices straight steps at 100 and diagonal steps at 141, about 100 times the square root
        /// of 2. It takes as many diagonals as the smaller axis difference, then straight steps for
        /// the rest. For (0,0) to (3,5) that is 3 diagonals and 2 straights: 3*141 + 2*100 = 623.
        /// </summary>
        public static int DistanceValueConsideringDiagonal(Common.Math.IntVector2 a, Common.Math.IntVector2 b)
        {
            int xAbs = Mathf.Abs(b.x - a.x);
            int yAbs = Mathf.Abs(b.y - a.y);
            int diffAbs = Mathf.Abs(xAbs - yAbs);

            int minimumAbs = Mathf.Min(xAbs, yAbs);
            return diffAbs * 100 + minimumAbs * 141;
        }

        /// <summary>
        /// Checks the tile's centre world position against the cached grid.
        /// </summary>
        public static bool IsInsideMap(Tile tile)
        {
            return Grid.IsInsideMap(tile.Cell.centerWorldPosition);
        }

        /// <summary>
        /// Runs the predicate when a tile is present; a NONE gives false.
        /// </summary>
        public static bool MatchTile(Option<Tile> tileAsOption, System.Func<Tile, bool> funcIfTileExists)
        {
            return tileAsOption.MatchExplicit<TileMatcherReturnsBool, bool>(new TileMatcherReturnsBool(funcIfTileExists));
        }

        public static void MatchTile(Option<Tile> tileAsOption, System.Action<Tile> clientActionIfTileExists)
        {
            tileAsOption.Match<TileMatcherWithClientAction>(new TileMatcherWithClientAction(clientActionIfTileExists));
        }

        public static void MatchTile<TOtherObject>(Option<Tile> tileAsOption, TOtherObject otherObject, System.Action<Tile, TOtherObject> clientActionIfTileExists)
        {
            tileAsOption.Match<TileMatcherWithClientActionWithObject<TOtherObject>>(new TileMatcherWithClientActionWithObject<TOtherObject>(clientActionIfTileExists, otherObject));
        }

        public static TReturnType MatchTile<TReturnType, TOtherObject> (Option<Tile> tileAsOption, TOtherObject otherObject, System.Func<Tile, TOtherObject, TReturnType> clientActionIfTileExists)
        {
            return tileAsOption.MatchExplicit<TileMatcherWithClientActionWithObjectWithReturnType<TReturnType, TOtherObject>, TReturnType>(new TileMatcherWithClientActionWithObjectWithReturnType<TReturnType, TOtherObject>(clientActionIfTileExists, otherObject));
        }

        /// <summary>
        /// When there is no tile the result is default(TReturnType), so callers cannot tell "no
        /// tile" apart from a function that returned the default value.
        /// </summary>
        public static TReturnType MatchTile<TReturnType>(Option<Tile> tileAsOption, System.Func<Tile, TReturnType> clientActionIfTileExists)
        {
            return tileAsOption.MatchExplicit<TileMatcherWithClientActionWithReturnType<TReturnType>, TReturnType>(new TileMatcherWithClientActionWithReturnType<TReturnType>(clientActionIfTileExists));
        }

        /// <summary>
        /// Runs the action only if the tile exists and also has a zone. It matches twice, first on
        /// the tile and then on that tile's ZoneAsOption.
        /// </summary>
        public static void MatchZoneTile(Option<Tile> tileAsOption, System.Action<Zone> clientActionIfTileZoneExists)
        {
            tileAsOption.Match<ZoneTileMatcher>(new ZoneTileMatcher(clientActionIfTileZoneExists));
        }

        private readonly struct TileMatcherWithClientAction : IOptionMatcher<Tile>
        {
            private readonly System.Action<Tile> actionOnTile;

            public TileMatcherWithClientAction(System.Action<Tile> actionOnTile)
            {
                this.actionOnTile = actionOnTile;
            }

            public void OnSome(Tile value)
            {
                this.actionOnTile(value);
            }

            public void OnNone()
            {
            }
        }

        private readonly struct ZoneTileMatcherWithClientAction : IOptionMatcher<Zone>
        {
            private readonly System.Action<Zone> tileZoneAction;

            public ZoneTileMatcherWithClientAction(System.Action<Zone> tileZoneAction)
            {
                this.tileZoneAction = tileZoneAction;
            }

            public void OnSome(Zone zone)
            {
                this.tileZoneAction(zone);
            }

            public void OnNone()
            {
            }
        }

        private readonly struct ZoneTileMatcher : IOptionMatcher<Tile>
        {
            private readonly System.Action<Zone> tileZoneAction;

            public ZoneTileMatcher(System.Action<Zone> tileZoneAction)
            {
                this.tileZoneAction = tileZoneAction;
            }

            public void OnSome(Tile tile)
            {
                tile.ZoneAsOption.Match<ZoneTileMatcherWithClientAction >(new ZoneTileMatcherWithClientAction(tileZoneAction));
            }

            public void OnNone()
            {
            }
        }

        private readonly struct TileMatcherWithClientActionWithObject<TOtherObject> : IOptionMatcher<Tile>
        {
            private readonly System.Action<Tile, TOtherObject> actionOnTile;
            private readonly TOtherObject otherObject;

            public TileMatcherWithClientActionWithObject(System.Action<Tile, TOtherObject> actionOnTile, TOtherObject otherObject)
            {
                this.actionOnTile = actionOnTile;
                this.otherObject = otherObject;
            }

            public void OnSome(Tile tile)
            {
                this.actionOnTile(tile, otherObject);
            }

            public void OnNone()
            {
            }
        }

        private readonly struct TileMatcherWithClientActionWithObjectWithReturnType<TReturnType, TOtherObject> : IFuncOptionMatcher<Tile, TReturnType>
        {
            private readonly System.Func<Tile, TOtherObject, TReturnType> actionOnTile;
            private readonly TOtherObject otherObject;

            public TileMatcherWithClientActionWithObjectWithReturnType(System.Func<Tile, TOtherObject, TReturnType> actionOnTile, TOtherObject otherObject)
            {
                this.actionOnTile = actionOnTile;
                this.otherObject = otherObject;
            }

            public TReturnType OnSome(Tile tile)
            {
                return this.actionOnTile(tile, otherObject);
            }

            public TReturnType OnNone()
            {
                return default;
            }
        }

        private readonly struct TileMatcherWithClientActionWithReturnType<TReturnType> : IFuncOptionMatcher<Tile, TReturnType>
        {
            private readonly System.Func<Tile, TReturnType> actionOnTile;

            public TileMatcherWithClientActionWithReturnType(System.Func<Tile, TReturnType> actionOnTile)
            {
                this.actionOnTile = actionOnTile;
            }

            public TReturnType OnSome(Tile tile)
            {
                return this.actionOnTile(tile);
            }

            public TReturnType OnNone()
            {
                return default;
            }
        }

        private readonly struct TileMatcherReturnsBool : IFuncOptionMatcher<Tile, bool>
        {
            private readonly System.Func<Tile, bool> actionOnTile;

            public TileMatcherReturnsBool(System.Func<Tile, bool> actionOnTile)
            {
                this.actionOnTile = actionOnTile;
            }

            public bool OnSome(Tile tile)
            {
                return actionOnTile(tile);
            }

            public bool OnNone()
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only if a tile is present, path and goalIdentifier are both non-null, and
        /// the signal was dispatched. True means the request was sent, not that a path was found.
        /// </summary>
        public static bool ResolvePathWithGoalIdentifierWithTileOption(Option<Tile> tileAsOption, AStarPath<Tile> path, GoalIdentifier<Tile> goalIdentifier, Reachability<Tile> reachability)
        {
            return tileAsOption.MatchExplicit<ResolvePathWithGoalIdentifierMatcher, bool>(new ResolvePathWithGoalIdentifierMatcher(path, goalIdentifier, reachability));
        }

        /// <summary>
        /// Passes null reachability, so the matcher leaves the Reachability parameter off the
        /// signal.
        /// </summary>
        public static bool ResolvePathWithGoalIdentifierWithTileOption(Option<Tile> tileAsOption, AStarPath<Tile> path, GoalIdentifier<Tile> goalIdentifier)
        {
            return ResolvePathWithGoalIdentifierWithTileOption(tileAsOption, path, goalIdentifier, null);
        }

        private readonly struct ResolvePathWithGoalIdentifierMatcher : IFuncOptionMatcher<Tile, bool>
        {
            private readonly AStarPath<Tile> path;
            private readonly GoalIdentifier<Tile> goalIdentifier;
            private readonly Reachability<Tile> reachability;

            public ResolvePathWithGoalIdentifierMatcher(AStarPath<Tile> path, GoalIdentifier<Tile> goalIdentifier, Reachability<Tile> reachability)
            {
                this.path = path;
                this.goalIdentifier = goalIdentifier;
                this.reachability = reachability;
            }

            public bool OnSome(Tile tile)
            {
                // Returns before touching the shared signal, so a rejected request leaves its
                // current parameters as they were.
                if (path == null || goalIdentifier == null)
                {
                    return false;
                }

                Common.Signal.Signal signal = GameSignals.RESOLVE_PATH_WITH_GOAL_IDENTIFIER;
                signal.ClearParameters();
                signal.AddParameter("Path", path);
                signal.AddParameter("Start", tile);
                signal.AddParameter("GoalIdentifier", goalIdentifier);
                if (reachability != null)
                {
                    signal.AddParameter("Reachability", reachability);   
                }
                signal.Dispatch();
                
                
                return true;
            }

            public bool OnNone()
            {
                return false;
            }
        }

        /// <summary>
        /// Only the OBJECTS layer is checked. The result is false when there is no tile, no item on
        /// that layer, or an item with a different id.
        /// </summary>
        public static bool HasObjectOnTile(Option<Tile> tileAsOption, string objectId)
        {
            return tileAsOption.MatchExplicit<HasObjectOnTileMatcher, bool>(new HasObjectOnTileMatcher(objectId));
        }

        private readonly struct HasObjectOnTileMatcher : IFuncOptionMatcher<Tile, bool>
        {
            private readonly string objectId;

            public HasObjectOnTileMatcher(string objectId)
            {
                this.objectId = objectId;
            }

            public bool OnSome(Tile tile)
            {
                TileItem tileItem = tile.GetItem(TileLayers.OBJECTS);
                if (tileItem == null)
                {
                    return false;
                }

                return tileItem.Data.ItemId.EqualsFast(objectId);
            }

            public bool OnNone()
            {
                return false;
            }
        }
    }
}
