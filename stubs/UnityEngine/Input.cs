// Stand-in for the Unity engine's input: one touch taken from the host
// (UnityEngine.StandIn.Engine.TouchDown/TouchPosition), with its phases, and the mouse that
// follows it as on a device; no keys are pressed and the device does not move.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        // the host's touch as seen in this frame and in the frame before it
        static int sFrame = -1;
        static bool sDown, sWasDown;
        static Vector2 sPosition, sLastPosition;

        /// <summary>Takes the host's state once per frame, so edges last one frame.</summary>
        static void Sample()
        {
            if (sFrame == Time.frameCount) return;
            sFrame = Time.frameCount;
            sWasDown = sDown;
            sLastPosition = sPosition;
            sDown = Engine.TouchDown;
            if (sDown || !sWasDown) sPosition = Engine.TouchPosition;
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration => Vector3.zero;

        /// <summary>One touch while the finger is down, and in the frame it is lifted (phase Ended).</summary>
        public static int touchCount
        {
            get { Sample(); return sDown || sWasDown ? 1 : 0; }
        }

        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };

        public static Touch GetTouch(int index)
        {
            Sample();
            if (index != 0 || !(sDown || sWasDown)) throw new System.ArgumentException("Index out of bounds.");
            TouchPhase phase = !sWasDown ? TouchPhase.Began : !sDown ? TouchPhase.Ended
                : sPosition != sLastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = sPosition, phase = phase };
        }

        /// <summary>The mouse follows the first touch.</summary>
        public static Vector3 mousePosition
        {
            get { Sample(); return sPosition; }
        }

        public static bool GetMouseButton(int button)
        {
            Sample();
            return button == 0 && sDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            Sample();
            return button == 0 && sDown && !sWasDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            Sample();
            return button == 0 && !sDown && sWasDown;
        }

        public static bool GetKeyDown(KeyCode key) => false;
    }
}
