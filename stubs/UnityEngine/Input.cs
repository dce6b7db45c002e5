// Stand-in for Unity's UnityEngine.Input: the host sets key presses and mouse clicks, which last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> KEYS_DOWN = new HashSet<KeyCode>();
        private static readonly HashSet<int> MOUSE_BUTTONS_UP = new HashSet<int>();

        /// <summary>
        /// Settable here; in Unity mousePosition is read-only and comes from the device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return KEYS_DOWN.Contains(key);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return MOUSE_BUTTONS_UP.Contains(button);
        }

        public static void SetKeyDown(KeyCode key)
        {
            KEYS_DOWN.Add(key);
        }

        public static void SetMouseButtonUp(int button)
        {
            MOUSE_BUTTONS_UP.Add(button);
        }

        internal static void EndFrame()
        {
            KEYS_DOWN.Clear();
            MOUSE_BUTTONS_UP.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            mousePosition = new Vector3();
        }
    }
}
