// Stand-in for the Unity engine's Input: the host presses keys and taps the screen for the next
// frame, and the scripts read them during that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, LeftArrow, RightArrow, S, D, U, M, T, Return }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouseDown;

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Holds the keys down for the next frame.</summary>
        public static void Press(params KeyCode[] pressed) { keys.UnionWith(pressed); }

        /// <summary>Touches and clicks the screen at a point for the next frame.</summary>
        public static void Tap(float x, float y)
        {
            touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) } };
            mousePosition = new Vector3(x, y, 0);
            mouseDown = true;
        }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        internal static void EndFrame()
        {
            keys.Clear();
            touches = new Touch[0];
            mouseDown = false;
        }
    }
}
