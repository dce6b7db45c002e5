// Stand-in for Unity's UnityEngine.Vector3Int.
namespace UnityEngine
{
    public struct Vector3Int
    {
        /// <summary>
        /// Public fields here, where Unity's Vector3Int keeps x, y and z in private fields behind
        /// properties.
        /// </summary>
        public int x;
        public int y;
        public int z;

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
