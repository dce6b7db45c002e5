/*
 * Immutable geometry of one grid cell: its integer coordinate, size, and center and corner world
 * positions, all computed once in the constructor from the center and size. Contains tests whether
 * a world point falls within the cell's rectangle using x and y only.
 */
using UnityEngine;

namespace Game
{
    public readonly struct GridCell
    {
        public readonly int x;
        public readonly int y;
        public readonly float width;
        public readonly float height;

        public readonly Vector3 centerWorldPosition;
        public readonly Vector3 bottomLeftWorldPosition;
        public readonly Vector3 topRightWorldPosition;
        public readonly Vector3 bottomCenterWorldPosition;

        public GridCell(Vector2Int worldCoordinate, Vector3 center, float width, float height)
        {
            x = worldCoordinate.x;
            y = worldCoordinate.y;
            this.width = width;
            this.height = height;

            centerWorldPosition = center;

            // Example: center (1, 1, 0) with width and height 0.5 gives bottom-left (0.75, 0.75,
            // 0), top-right (1.25, 1.25, 0) and bottom-center (1, 0.75, 0).
            var halfWidth = width * 0.5f;
            var halfHeight = height * 0.5f;

            bottomLeftWorldPosition = centerWorldPosition - new Vector3(halfWidth, halfHeight, 0);
            topRightWorldPosition = centerWorldPosition + new Vector3(halfWidth, halfHeight, 0);
            bottomCenterWorldPosition = centerWorldPosition - new Vector3(0, halfHeight, 0);
        }

        public bool Contains(Vector3 worldPosition)
        {
            // Bounds are inclusive, so a point on a border shared by neighboring cells lies in
            // both; z is ignored.
            if (worldPosition.x < bottomLeftWorldPosition.x || worldPosition.x > topRightWorldPosition.x)
            {
                return false;
            }

            if (worldPosition.y < bottomLeftWorldPosition.y || worldPosition.y > topRightWorldPosition.y)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Derived on each access; equals the center plus half the height in y.
        /// </summary>
        public Vector3 TopCenterWorldPosition => bottomCenterWorldPosition + new Vector3(0, height, 0);
    }
}
