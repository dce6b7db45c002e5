// Stand-in for the maker's Common transform extensions: set one coordinate, angle or scale axis.
using UnityEngine;

namespace Common
{
    public static class TransformExtensions
    {
        public static void SetLocalZ(this Transform self, float z)
        {
            Vector3 localPosition = self.localPosition;
            localPosition.z = z;
            self.localPosition = localPosition;
        }

        public static void SetLocalZEulerAngle(this Transform self, float angle)
        {
            Vector3 angles = self.eulerAngles;
            angles.z = angle;
            self.eulerAngles = angles;
        }

        public static void SetXScale(this Transform self, float x)
        {
            Vector3 scale = self.localScale;
            scale.x = x;
            self.localScale = scale;
        }

        public static void SetYScale(this Transform self, float y)
        {
            Vector3 scale = self.localScale;
            scale.y = y;
            self.localScale = scale;
        }
    }
}
