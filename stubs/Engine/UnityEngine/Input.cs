// Stands in for UnityEngine.Input: keys, mouse and touches, fed by the host through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        // What the host asked for since the last frame.
        static readonly List<KeyCode> keysQueued = new List<KeyCode>();
        static bool pressQueued;
        static bool releaseQueued;
        static Vector2 queuedPosition;

        // What this frame sees.
        static readonly List<KeyCode> keysDown = new List<KeyCode>();
        static readonly List<KeyCode> keysUp = new List<KeyCode>();
        static bool held;
        static bool pressedThisFrame;
        static bool releasedThisFrame;
        static Vector2 pointer;
        static Vector2 lastPointer;

        internal static void QueueKey(KeyCode key) { keysQueued.Add(key); }

        internal static void QueueTouch(Vector2 position)
        {
            queuedPosition = position;
            if (!held) pressQueued = true;
            releaseQueued = false;
        }

        internal static void QueueRelease() { releaseQueued = true; }

        internal static void BeginFrame()
        {
            keysUp.Clear();
            keysUp.AddRange(keysDown);
            keysDown.Clear();
            keysDown.AddRange(keysQueued);
            keysQueued.Clear();

            lastPointer = pointer;
            pressedThisFrame = releasedThisFrame = false;
            if (pressQueued)
            {
                pressQueued = false;
                held = pressedThisFrame = true;
                pointer = lastPointer = queuedPosition;
            }
            else if (held && releaseQueued)
            {
                releaseQueued = false;
                held = false;
                releasedThisFrame = true;
            }
            else if (held) pointer = queuedPosition;
        }

        internal static void Reset()
        {
            keysQueued.Clear();
            keysDown.Clear();
            keysUp.Clear();
            pressQueued = releaseQueued = held = pressedThisFrame = releasedThisFrame = false;
            pointer = lastPointer = queuedPosition = Vector2.zero;
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressedThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && releasedThisFrame; }

        public static Vector3 mousePosition { get { return new Vector3(pointer.x, pointer.y, 0f); } }

        public static Vector3 acceleration { get { return EngineHost.Acceleration; } }

        public static int touchCount { get { return held || releasedThisFrame ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
            TouchPhase phase = pressedThisFrame ? TouchPhase.Began
                : releasedThisFrame ? TouchPhase.Ended
                : pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = pointer, deltaPosition = pointer - lastPointer, phase = phase, tapCount = 1 };
        }

        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
    }
}
