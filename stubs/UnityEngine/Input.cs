// Stand-in for the Unity engine API: Input, read from what the host set for the frame. Down and Up
// hold only in the frame of the change; touches set by the host last for the next frame only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> downKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> upKeys = new HashSet<KeyCode>();
        private static Touch[] pendingTouches = new Touch[0];
        private static Touch[] frameTouches = new Touch[0];
        private static bool mousePressed, lastMousePressed, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        public static void SetTouches(params Touch[] touches)
        {
            pendingTouches = touches;
        }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            mousePressed = pressed;
        }

        internal static void BeginFrame()
        {
            downKeys = new HashSet<KeyCode>(keys.Except(lastKeys));
            upKeys = new HashSet<KeyCode>(lastKeys.Except(keys));
            lastKeys = new HashSet<KeyCode>(keys);
            frameTouches = pendingTouches;
            pendingTouches = new Touch[0];
            mouseDown = mousePressed && !lastMousePressed;
            mouseUp = !mousePressed && lastMousePressed;
            lastMousePressed = mousePressed;
        }

        internal static void Reset()
        {
            keys.Clear();
            lastKeys.Clear();
            downKeys.Clear();
            upKeys.Clear();
            pendingTouches = frameTouches = new Touch[0];
            mousePressed = lastMousePressed = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downKeys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return upKeys.Contains(key);
        }

        public static bool anyKey
        {
            get { return keys.Count > 0 || mousePressed; }
        }

        public static bool anyKeyDown
        {
            get { return downKeys.Count > 0 || mouseDown; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is tracked; unlike Unity, buttons 1 and 2 always read false here, for
            // Down and Up alike.
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        /// <summary>
        /// A touch is kept only for the frame after SetTouches, unlike Unity, where a finger held
        /// on the screen stays in touches every frame.
        /// </summary>
        public static Touch[] touches
        {
            get { return frameTouches.ToArray(); }
        }

        public static int touchCount
        {
            get { return frameTouches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return frameTouches[index];
        }
    }
}
