// Stand-in for the Unity engine: touches, mouse buttons and axes, filled by the host program from
// its commands; and the EventSystem, which never reports a pointer over the UI because the host
// draws none.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> _touches = new List<Touch>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static bool _mouseHeld, _mouseDown, _mouseUp;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return _touches.Count; } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        /// <summary>
        /// An axis never set gives 0 here, whereas Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>
        /// Only button 0 is ever reported, unlike Unity, where 1 and 2 give the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }

        /// <summary>The one finger on the screen for the coming frame (the mouse follows it).</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            _touches.Clear();
            _touches.Add(new Touch { phase = phase, position = position });
            mousePosition = position;
            _mouseDown = phase == TouchPhase.Began;
            _mouseUp = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
            _mouseHeld = !_mouseUp;
        }

        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        internal static void NextFrame()
        {
            for (int i = _touches.Count - 1; i >= 0; i--)
            {
                var touch = _touches[i];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) _touches.RemoveAt(i);
                else if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
                    _touches[i] = new Touch { phase = TouchPhase.Stationary, position = touch.position };
            }
            _mouseDown = _mouseUp = false;
            _mouseHeld = _touches.Count > 0;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() { return false; }
    }
}
