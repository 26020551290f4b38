// Stand-in for UnityEngine.Input and KeyCode (Unity engine): the pointer state the host sets; there is no keyboard.
namespace UnityEngine
{
    public enum KeyCode
    {
        A = 97,
        C = 99,
        E = 101,
        I = 105,
        M = 109,
        O = 111,
        P = 112,
        R = 114,
        X = 120
    }

    public static class Input
    {
        internal static Vector3 s_Position;
        internal static bool s_Pressed;
        // Changes since the last frame, and the ones seen during this frame
        internal static bool s_PendingDown, s_PendingUp, s_Down, s_Up;

        public static Vector3 mousePosition
        {
            get { return s_Position; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_Pressed;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_Down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_Up;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(string name)
        {
            return false;
        }
    }
}
