// Stand-in for UnityEngine.Input and KeyCode: mouse and keys as fed by the console player (SetMousePosition, SetMouseButton, PressKey); edges last one Engine.Step.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds only a subset of Unity's KeyCode members; the ones listed keep Unity's numeric values.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        const int Buttons = 3;
        static Vector3 mouse;
        static readonly bool[] held = new bool[Buttons];
        static readonly bool[] pendingDown = new bool[Buttons];
        static readonly bool[] pendingUp = new bool[Buttons];
        static readonly bool[] down = new bool[Buttons];
        static readonly bool[] up = new bool[Buttons];
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> lastKeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;

        public static bool GetMouseButton(int button) => button >= 0 && button < Buttons && held[button];

        public static bool GetMouseButtonDown(int button) => button >= 0 && button < Buttons && down[button];

        public static bool GetMouseButtonUp(int button) => button >= 0 && button < Buttons && up[button];

        /// <summary>
        /// Unlike Unity's GetKey, which stays true for as long as a key is held down, this gives
        /// the same answer as GetKeyDown, because keys here can only be tapped through PressKey.
        /// </summary>
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        // ---- fed by the player ----

        public static void SetMousePosition(Vector3 position) => mouse = position;

        // Down/Up are true during the next Step only, when the state changed.
        public static void SetMouseButton(int button, bool isDown)
        {
            if (held[button] == isDown)
            {
                return;
            }
            held[button] = isDown;
            if (isDown)
            {
                pendingDown[button] = true;
            }
            else
            {
                pendingUp[button] = true;
            }
        }

        // The key is down (GetKeyDown and GetKey) during the next Step only, and up the Step after.
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            for (int i = 0; i < Buttons; i++)
            {
                down[i] = pendingDown[i];
                up[i] = pendingUp[i];
                pendingDown[i] = false;
                pendingUp[i] = false;
            }
            keysUp.UnionWith(lastKeysDown);
            keysDown.UnionWith(pendingKeys);
            keysUp.ExceptWith(keysDown);
            pendingKeys.Clear();
            lastKeysDown.Clear();
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < Buttons; i++)
            {
                down[i] = false;
                up[i] = false;
            }
            lastKeysDown.UnionWith(keysDown);
            keysDown.Clear();
            keysUp.Clear();
        }
    }
}
