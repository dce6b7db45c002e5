// Stand-in for Unity's UnityEngine.Time: advanced by EngineHost.RunFrame in fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }
}
