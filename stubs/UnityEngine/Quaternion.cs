// Stand-in for Unity's UnityEngine.Quaternion: made from Euler angles in degrees (Unity's Z, X, Y order).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion Euler(Vector3 euler)
        {
            double toHalfRadians = Math.PI / 360.0;
            double sx = Math.Sin(euler.x * toHalfRadians);
            double cx = Math.Cos(euler.x * toHalfRadians);
            double sy = Math.Sin(euler.y * toHalfRadians);
            double cy = Math.Cos(euler.y * toHalfRadians);
            double sz = Math.Sin(euler.z * toHalfRadians);
            double cz = Math.Cos(euler.z * toHalfRadians);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }
    }
}
