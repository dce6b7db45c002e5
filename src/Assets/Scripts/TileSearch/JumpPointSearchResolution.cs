/*
 * Finds tile paths with a jump point search built on a generic A* base, hooking in through the
 * ProcessNode and ConstructPath overrides. ProcessNode derives a travel direction from each node's
 * parent and calls JumpDiagonal. JumpDiagonal walks diagonally and at every step scans the
 * horizontal and vertical lines, through the Find*JumpPoint helpers, for forced neighbors or goal
 * alignment. Jump points found go through AddToOpenSet with their cost, and ConstructPath later
 * fills in every tile between consecutive jump points. Goal, Reachability, Calculator, the open
 * and closed sets and AllNodes all come from the base class.
 */
using ShadowStar.AStar;
using System;
using Common;
using Common.Math;
using UnityEngine;

namespace Game {
    public class JumpPointSearchResolution : AStarResolution<Tile> {
        /// <summary>
        /// When set, Execute dispatches a signal when the search starts and ProcessNode dispatches
        /// one for each processed node.
        /// </summary>
        private bool isDebug = false;

        public void Init( NodeHandle<Tile> start, NodeHandle<Tile> goal, HeuristicCostCalculator<Tile> calculator, Reachability<Tile> reachability = null, bool checkConnectionLabel = true ) {
            base.Init( start, goal, calculator, reachability );
        }

        public override void Execute() {
            if ( IsDebug ) {
                GameSignals.START_JPE.Dispatch();
            }

            base.Execute();
        }

        public bool IsDebug {
            get {
                return isDebug;
            }

            set {
                isDebug = value;
            }
        }
        
        protected override void ProcessNode( ref AStarNode<Tile> current, NodeHandle<Tile> goal, HeuristicCostCalculator<Tile> calculator, Reachability<Tile> reachability ) {
            // Returns at once for tiles already closed, so a later-popped node for the same tile,
            // such as one pushed again by AddToOpenSet with a lower cost, is not expanded twice.
            if ( CloseSet.Contains( current.graphNode ) ) {
                return;
            }

            if ( IsDebug ) {
                var signal = GameSignals.PROCESSED_NODE;
                signal.ClearParameters();
                signal.AddParameter( "Tile", current.Position );
                signal.Dispatch();
            }

            // A negative parent index marks the start node, which has no travel direction, so all
            // four diagonals are searched. Each diagonal also scans its horizontal and vertical
            // lines, which covers the straight directions.
            if ( current.parent < 0 ) {
                // first node
                JumpAllDirections( current );
            }
            else {
                GridCell currentCell = current.Position.Cell;
                GridCell parentCell = AllNodes[ current.parent ].Position.Cell;

                // Parent and node can be many tiles apart, so the difference is clamped to a unit
                // step: a parent at (2, 5) and a node at (6, 5) give xDir 1 and yDir 0.
                int xDir = Mathf.Clamp( currentCell.x - parentCell.x, -1, 1 );
                int yDir = Mathf.Clamp( currentCell.y - parentCell.y, -1, 1 );
                Assertion.Assert( xDir != 0 || yDir != 0 );

                // Straight horizontal travel continues forward through both diagonals (xDir, 1)
                // and (xDir, -1). Both of their horizontal scans run along xDir, and their
                // vertical scans cover up and down.
                if ( xDir != 0 && yDir == 0 ) {
                    JumpDiagonal( current, current.Position, xDir, 1 );
                    JumpDiagonal( current, current.Position, xDir, -1 );
                }
                else if ( xDir == 0 && yDir != 0 ) {
                    JumpDiagonal( current, current.Position, 1, yDir );
                    JumpDiagonal( current, current.Position, -1, yDir );
                }
                else {
                    // Diagonal travel keeps only its own diagonal, whose scans already cover both
                    // of its straight components.
                    JumpDiagonal( current, current.Position, xDir, yDir );
                }
            }
        }

        private void JumpAllDirections( in AStarNode<Tile> current ) {
            JumpDiagonal( current, current.Position, 1, 1 );
            JumpDiagonal( current, current.Position, -1, 1 );
            JumpDiagonal( current, current.Position, 1, -1 );
            JumpDiagonal( current, current.Position, -1, -1 );
        }

        /// <summary>
        /// Called first with aheadTile equal to the node's tile, then recursively one diagonal step
        /// further each time. A horizontal or vertical jump point seen from the node itself is
        /// added directly. If it is seen from a later diagonal tile, that diagonal tile becomes the
        /// jump point and the walk stops there, so the scan resumes when that tile is processed.
        /// </summary>
        private void JumpDiagonal( in AStarNode<Tile> node, Tile aheadTile, int xDir, int yDir ) {
            Assertion.Assert( xDir != 0 && yDir != 0 );

            Tile horzJumpPoint = FindHorizontalJumpPoint( node, aheadTile, xDir );
            if ( horzJumpPoint != null ) {
                if ( node.Position == aheadTile ) {
                    AddToOpenSet( node, horzJumpPoint );
                }
                else {
                    AddToOpenSet( node, aheadTile );
                    return;
                }
            }

            Tile vertJumpPoint = FindVerticalJumpPoint( node, aheadTile, yDir );
            if ( vertJumpPoint != null ) {
                if ( node.Position == aheadTile ) {
                    AddToOpenSet( node, vertJumpPoint );
                }
                else {
                    AddToOpenSet( node, aheadTile );
                    return;
                }
            }

            GridCell aheadCell = aheadTile.Cell;
            Tile diagAheadTile = aheadTile.Grid.GetTile( aheadCell.x + xDir, aheadCell.y + yDir );
            // Stops at the grid edge or at a diagonal step Reachability rejects. Reaching the goal
            // adds it; otherwise the walk recurses, so recursion depth grows with the length of
            // the diagonal run.
            if ( !Reachable( aheadTile, diagAheadTile ) ) {
                return;
            }

            if ( diagAheadTile == Goal.Position ) {
                AddToOpenSet( node, diagAheadTile );
            }
            else {
                JumpDiagonal( node, diagAheadTile, xDir, yDir );
            }
        }

        /// <summary>
        /// Scans from aheadTile along x in dir. It checks forced neighbors above, then below, then
        /// alignment with the goal's column, then steps one tile. It returns the first jump point
        /// found, the goal if the scan reaches it, or null when the line is blocked or leaves the
        /// grid.
        /// </summary>
        private Tile FindHorizontalJumpPoint( in AStarNode<Tile> node, Tile aheadTile, int dir ) {
            TileGrid grid = aheadTile.Grid;

            // check top
            Tile topJumpPoint = FindTopJumpPoint( node, aheadTile, dir );
            if ( topJumpPoint != null ) {
                return topJumpPoint;
            }

            // check bottom
            Tile bottomJumpPoint = FindBottomJumpPoint( node, aheadTile, dir );
            if ( bottomJumpPoint != null ) {
                return bottomJumpPoint;
            }

            // The node's own tile is not tested against the goal's column, only tiles reached by
            // stepping.
            if ( node.Position != aheadTile ) {
                if ( IsJumpPointDueToGoalX( aheadTile ) ) {
                    return aheadTile;
                }
            }

            // check straight
            GridCell aheadCell = aheadTile.Cell;
            Tile straightAheadTile = grid.GetTile( aheadCell.x + dir, aheadCell.y );
            if ( !Reachable( aheadTile, straightAheadTile ) ) {
                return null;
            }

            if ( straightAheadTile == Goal.Position ) {
                return straightAheadTile;
            }

            return FindHorizontalJumpPoint( node, straightAheadTile, dir );
        }

        /// <summary>
        /// True only when the tile shares the goal's x, is not the goal, and the next tile toward
        /// the goal along y is not Reachable. For a goal at (5, 9) and a tile at (5, 3), yDir is 1
        /// and tile (5, 4) decides the result.
        /// </summary>
        private bool IsJumpPointDueToGoalX( Tile tile ) {
            IntVector2 goalPosition = Goal.Position.Position;
            IntVector2 position = tile.Position;

            if ( goalPosition.x != position.x ) {
                return false;
            }

            if ( goalPosition.y == position.y ) {
                return false;
            }

            int dy = goalPosition.y - position.y;
            int yDir = Mathf.Clamp( dy, -1, 1 );
            Tile plusYTile = tile.Grid.GetTile( position.x, position.y + yDir );
            if ( Reachable( tile, plusYTile ) ) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the tile above aheadTile against dir. If the tile above is open but the tile
        /// ahead of it is blocked, a tile reached by stepping is a jump point when the straight
        /// step ahead is reachable. If the tile above is blocked but the tile ahead of it is open,
        /// an open straight step ahead returns that next tile when scanning from the node, and
        /// aheadTile otherwise. Example with dir 1 at (3, 3): (3, 4) blocked, (4, 4) open and (4,
        /// 3) reachable returns (4, 3), or (3, 3) when the scan started elsewhere.
        /// </summary>
        private Tile FindTopJumpPoint( in AStarNode<Tile> node, Tile aheadTile, int dir ) {
            TileGrid grid = aheadTile.Grid;
            Tile topTile = grid.GetTile( aheadTile.Cell.x, aheadTile.Cell.y + 1 );
            if ( topTile != null ) {
                if ( Reachable( aheadTile, topTile ) ) {
                    Tile topDiagForcedTile = grid.GetTile( topTile.Cell.x + dir, topTile.Cell.y );
                    if ( topDiagForcedTile != null && !Reachability.IsReachable( topDiagForcedTile ) ) {
                        Tile diagTile = grid.GetTile( aheadTile.Cell.x + dir, aheadTile.Cell.y );
                        if ( node.Position != aheadTile && Reachability.IsReachable( aheadTile, diagTile ) ) {
                            return aheadTile;
                        }
                    }
                }
                else {
                    Tile topDiagTile = grid.GetTile( topTile.Cell.x + dir, topTile.Cell.y );
                    if ( topDiagTile != null && Reachability.IsReachable( topDiagTile ) ) {
                        Tile diagTile = grid.GetTile( aheadTile.Cell.x + dir, aheadTile.Cell.y );
                        if ( Reachable( aheadTile, diagTile ) ) {
                            if ( node.Position == aheadTile ) {
                                return diagTile;
                            }
                            else {
                                return aheadTile;
                            }
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Mirror of FindTopJumpPoint using the tile below (y - 1), with the same forced-neighbor
        /// cases and return values.
        /// </summary>
        private Tile FindBottomJumpPoint( in AStarNode<Tile> node, Tile aheadTile, int dir ) {
            TileGrid grid = aheadTile.Grid;
            Tile bottomTile = grid.GetTile( aheadTile.Cell.x, aheadTile.Cell.y - 1 );
            if ( bottomTile != null ) {
                if ( Reachable( aheadTile, bottomTile ) ) {
                    Tile bottomDiagForcedTile = grid.GetTile( bottomTile.Cell.x + dir, bottomTile.Cell.y );
                    if ( bottomDiagForcedTile != null && !Reachability.IsReachable( bottomDiagForcedTile ) ) {
                        Tile diagTile = grid.GetTile( aheadTile.Cell.x + dir, aheadTile.Cell.y );
                        if ( node.Position != aheadTile && Reachability.IsReachable( aheadTile, diagTile ) ) {
                            return aheadTile;
                        }
                    }
                }
                else {
                    Tile bottomDiagTile = grid.GetTile( bottomTile.Cell.x + dir, bottomTile.Cell.y );
                    if ( bottomDiagTile != null && Reachability.IsReachable( bottomDiagTile ) ) {
                        Tile diagTile = grid.GetTile( aheadTile.Cell.x + dir, aheadTile.Cell.y );
                        if ( Reachable( aheadTile, diagTile ) ) {
                            if ( node.Position == aheadTile ) {
                                return diagTile;
                            }
                            else {
                                return aheadTile;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Vertical counterpart of FindHorizontalJumpPoint. It scans along y in dir and tests
        /// forced neighbors on the right, then on the left, then alignment with the goal's row,
        /// then steps one tile.
        /// </summary>
        private Tile FindVerticalJumpPoint( in AStarNode<Tile> node, Tile aheadTile, int dir ) {
            TileGrid grid = aheadTile.Grid;

            // check right
            Tile rightJumpPoint = FindRightJumpPoint( node, aheadTile, dir );
            if ( rightJumpPoint != null ) {
                return rightJumpPoint;
            }

            // check left
            Tile leftJumpPoint = FindLeftJumpPoint( node, aheadTile, dir );
            if ( leftJumpPoint != null ) {
                return leftJumpPoint;
            }

            if ( node.Position != aheadTile ) {
                if ( IsJumpPointDueToGoalY( aheadTile ) ) {
                    return aheadTile;
                }
            }

            // check straight
            Tile straightAheadTile = grid.GetTile( aheadTile.Cell.x, aheadTile.Cell.y + dir );
            if ( !Reachable( aheadTile, straightAheadTile ) ) {
                return null;
            }

            if ( straightAheadTile == Goal.Position ) {
                return straightAheadTile;
            }

            return FindVerticalJumpPoint( node, straightAheadTile, dir );
        }
        /// <summary>
        /// Row counterpart of IsJumpPointDueToGoalX: true when the tile shares the goal's y, is not
        /// the goal, and the next tile toward the goal along x is not Reachable.
        /// </summary>
        private bool IsJumpPointDueToGoalY( Tile tile ) {
            IntVector2 goalPosition = Goal.Position.Position;
            IntVector2 position = tile.Position;

            if ( goalPosition.y != position.y ) {
                return false;
            }

            if ( goalPosition.x == position.x ) {
                return false;
            }

            int dx = goalPosition.x - position.x;
            int xDir = Mathf.Clamp( dx, -1, 1 );
            Tile plusXTile = tile.Grid.GetTile( position.x + xDir, position.y );
            if ( Reachable( tile, plusXTile ) ) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The same cases as FindTopJumpPoint turned on their side: the side tile checked is at x +
        /// 1, and the forced and next tiles are one step along y in dir.
        /// </summary>
        private Tile FindRightJumpPoint( in AStarNode<Tile> node, Tile aheadTile, int dir ) {
            TileGrid grid = aheadTile.Grid;
            Tile rightTile = grid.GetTile( aheadTile.Cell.x + 1, aheadTile.Cell.y );
            if ( rightTile != null ) {
                if ( Reachable( aheadTile, rightTile ) ) {
                    Tile forcedTile = grid.GetTile( rightTile.Cell.x, rightTile.Cell.y + dir );
                    if ( forcedTile != null && !Reachability.IsReachable( forcedTile ) ) {
                        Tile diagTile = grid.GetTile( aheadTile.Cell.x, aheadTile.Cell.y + dir );
                        if ( node.Position != aheadTile && Reachability.IsReachable( aheadTile, diagTile ) ) {
                            return aheadTile;
                        }
                    }
                }
                else {
                    Tile diagTile = grid.GetTile( rightTile.Cell.x, rightTile.Cell.y + dir );
                    if ( diagTile != null && Reachability.IsReachable( diagTile ) ) {
                        Tile sideTile = grid.GetTile( aheadTile.Cell.x, aheadTile.Cell.y + dir );
                        if ( Reachable( aheadTile, sideTile ) ) {
                            if ( node.Position == aheadTile ) {
                                return sideTile;
                            }
                            else {
                                return aheadTile;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Mirror of FindRightJumpPoint using the tile at x - 1.
        /// </summary>
        private Tile FindLeftJumpPoint( in AStarNode<Tile> node, Tile aheadTile, int dir ) {
            TileGrid grid = aheadTile.Grid;
            Tile leftTile = grid.GetTile( aheadTile.Cell.x - 1, aheadTile.Cell.y );
            if ( leftTile != null ) {
                if ( Reachable( aheadTile, leftTile ) ) {
                    Tile leftDiagForcedTile = grid.GetTile( leftTile.Cell.x, leftTile.Cell.y + dir );
                    if ( leftDiagForcedTile != null && !Reachability.IsReachable( leftDiagForcedTile ) ) {
                        Tile diagTile = grid.GetTile( aheadTile.Cell.x, aheadTile.Cell.y + dir );
                        if ( node.Position != aheadTile && Reachability.IsReachable( aheadTile, diagTile ) ) {
                            return aheadTile;
                        }
                    }
                }
                else {
                    Tile leftDiagTile = grid.GetTile( leftTile.Cell.x, leftTile.Cell.y + dir );
                    if ( leftDiagTile != null && Reachability.IsReachable( leftDiagTile ) ) {
                        Tile diagTile = grid.GetTile( aheadTile.Cell.x, aheadTile.Cell.y + dir );
                        if ( Reachable( aheadTile, diagTile ) ) {
                            if ( node.Position == aheadTile ) {
                                return diagTile;
                            }
                            else {
                                return aheadTile;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// g is the parent's cost plus the Reachability weight between the two tiles, which can be
        /// far apart because jump points skip tiles; h comes from the calculator. A tile not yet in
        /// the open set is pushed. A tile already open is pushed again only if the new g is lower,
        /// for example 7 against a stored 9.
        /// </summary>
        private void AddToOpenSet( AStarNode<Tile> current, Tile neighborTile ) {
            float graphCost = current.G + Reachability.GetWeight( current.Position, neighborTile );
            float heuristicCost = Calculator.ComputeCost( neighborTile, Goal.Position );

            if ( !OpenSet.Contains( neighborTile.Handle.RawNode ) ) {
                AStarNode<Tile> nextNode = CreateNode( neighborTile.Handle.RawNode, current.index, graphCost, heuristicCost );
                OpenSet.Push( nextNode );
            }
            else {
                AStarNode<Tile> openSetNode = OpenSet.Get( neighborTile.Handle.RawNode );
                if ( graphCost < openSetNode.G ) {
                    AStarNode<Tile> nextNode = CreateNode( neighborTile.Handle.RawNode, current.index, graphCost, heuristicCost );
                    OpenSet.Push( nextNode );
                }
            }
        }

        /// <summary>
        /// A missing tile counts as unreachable; otherwise both the target tile itself and the move
        /// from current to it must be allowed.
        /// </summary>
        private bool Reachable( Tile current, Tile next ) {
            if ( next == null ) {
                return false;
            }

            return Reachability.IsReachable( next ) && Reachability.IsReachable( current, next );
        }

        /// <summary>
        /// Walks parent links from the final node back to the start. For each link it steps one
        /// tile at a time from the node toward its parent, adding each tile except the parent,
        /// which becomes the first tile of the next link. The start tile is never added. Node (7,
        /// 3) with parent (4, 0) steps by (-1, -1) and adds (7, 3), (6, 2) and (5, 1). Tiles are
        /// added from the goal backward.
        /// </summary>
        protected override void ConstructPath( in AStarNode<Tile> node, AStarPath<Tile> path ) {
            AStarNode<Tile> traversingNode = node;

            TileGrid grid = node.Position.Grid;
            Assertion.AssertNotNull( grid );

            SimpleList<AStarNode<Tile>> allNodes = AllNodes;
            while ( !traversingNode.IsStartNode() ) {
                Tile parentPosition = allNodes[traversingNode.parent].Position;
                IntVector2 parentIntPosition = parentPosition.Position;
                int xDir = Mathf.Clamp( parentIntPosition.x - traversingNode.Position.Cell.x, -1, 1 );
                int yDir = Mathf.Clamp( parentIntPosition.y - traversingNode.Position.Cell.y, -1, 1 );
                Assertion.Assert( xDir != 0 || yDir != 0 );

                Tile stepPosition = traversingNode.Position;
                Assertion.AssertNotNull( stepPosition );

                // Each link is expected to be a straight or exact diagonal line, as jump moves
                // are; if a step leaves the grid, the segment ends early.
                while ( stepPosition != parentPosition ) {
                    path.Add( stepPosition );
                    stepPosition = grid.GetTile( stepPosition.Cell.x + xDir, stepPosition.Cell.y + yDir );
                    if ( stepPosition == null ) {
                        // no more tile
                        break;
                    }
                }

                traversingNode = allNodes[traversingNode.parent];
            }
        }
    }
}
