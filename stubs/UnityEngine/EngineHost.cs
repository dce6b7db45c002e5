// Stand-in for the Unity player loop: runs frames (Start, Update, ECS world, MEC) and resets the scene.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FRAME_TIME = 0.05f;

        public static void RunFrame()
        {
            // Every frame lasts exactly FRAME_TIME here, whereas Unity measures real elapsed time.
            Time.deltaTime = FRAME_TIME;
            Time.time += FRAME_TIME;

            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.started && behaviour.Running)
                {
                    behaviour.started = true;
                    Object.SendMessage(behaviour, "Start");
                }
            }

            // No LateUpdate or FixedUpdate messages are sent, though Unity's loop delivers them.
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started && behaviour.Running)
                {
                    Object.SendMessage(behaviour, "Update");
                }
            }

            Unity.Entities.World.DefaultGameObjectInjectionWorld.Update();
            MEC.Timing.UpdateCoroutines();
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.LIVE.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    Object.DestroyImmediate(gameObject);
                }
            }

            while (GameObject.LIVE.Count > 0)
            {
                Object.DestroyImmediate(GameObject.LIVE[0]);
            }

            Unity.Entities.World.DisposeDefaultWorld();
            MEC.Timing.KillAllCoroutines();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Input.Reset();
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in GameObject.LIVE.ToArray())
            {
                gameObject.CollectBehaviours(behaviours);
            }

            return behaviours;
        }
    }
}
