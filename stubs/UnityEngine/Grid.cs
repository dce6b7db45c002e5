// Stand-in for Unity's UnityEngine.Grid: a rectangular grid whose origin is its transform's position.
using System;

namespace UnityEngine
{
    public sealed class Grid : Behaviour
    {
        public Vector3 cellSize { get; set; } = new Vector3(1f, 1f, 0f);

        /// <summary>
        /// Here and in WorldToCell, only the transform's position counts, whereas Unity's Grid also
        /// applies the transform's rotation and scale.
        /// </summary>
        public Vector3 GetCellCenterWorld(Vector3Int position)
        {
            Vector3 size = cellSize;
            return transform.position + new Vector3(
                (position.x + 0.5f) * size.x,
                (position.y + 0.5f) * size.y,
                position.z * size.z);
        }

        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 offset = worldPosition - transform.position;
            Vector3 size = cellSize;
            return new Vector3Int(ToCell(offset.x, size.x), ToCell(offset.y, size.y), ToCell(offset.z, size.z));
        }

        private static int ToCell(float offset, float size)
        {
            return size == 0f ? 0 : (int)Math.Floor(offset / size);
        }
    }
}
