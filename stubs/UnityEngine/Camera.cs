// Stand-in for Unity's UnityEngine.Camera: an orthographic camera looking down the z axis.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public Vector3 ScreenToWorldPoint(Vector3 screenPosition)
        {
            // Ignores rotation and perspective; Unity applies the camera's full transform and
            // projection.
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            Vector3 origin = transform.position;
            return new Vector3(
                origin.x + (screenPosition.x - Screen.width * 0.5f) * unitsPerPixel,
                origin.y + (screenPosition.y - Screen.height * 0.5f) * unitsPerPixel,
                origin.z + screenPosition.z);
        }
    }
}
