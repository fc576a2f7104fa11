// Stand-in for Unity's Input, Touch and TouchPhase (UnityEngine): touches and mouse buttons that the host or a test feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    /// <summary>
    /// State fed from outside (host/tests, EasyTouch's feeder): SetTouches for the current touches,
    /// SetMouseButton / mousePosition for the mouse. Down/Up are worked out per frame in Engine.Step.
    /// </summary>
    public static class Input
    {
        static Touch[] m_Touches = new Touch[0];
        static readonly bool[] held = new bool[3], heldBefore = new bool[3], heldNow = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get { return true; } }

        public static int touchCount { get { return m_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return m_Touches[index]; }

        public static void SetTouches(params Touch[] touches) { m_Touches = touches ?? new Touch[0]; }
        public static void SetMouseButton(int button, bool down) { held[button] = down; }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return heldNow[button] && !heldBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !heldNow[button] && heldBefore[button]; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++) { heldBefore[i] = heldNow[i]; heldNow[i] = held[i]; }
        }

        internal static void ResetState()
        {
            m_Touches = new Touch[0];
            for (int i = 0; i < held.Length; i++) held[i] = heldBefore[i] = heldNow[i] = false;
            mousePosition = Vector3.zero;
        }
    }
}
