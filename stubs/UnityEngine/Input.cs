// Stand-in for Unity's Input: keys, mouse and typed text are set by the host before each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271,
        End = 279,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3];
        static readonly bool[] buttonsDown = new bool[3];
        static readonly bool[] buttonsUp = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; set; } = "";
        public static bool anyKeyDown => pressed.Count > 0 || inputString != "" || Array.IndexOf(buttonsDown, true) >= 0;

        // Host side: a key goes down or up; GetKeyDown/GetKeyUp see it during the next frame only.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down && held.Remove(key))
            {
                released.Add(key);
            }
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (buttons[button] != down)
            {
                (down ? buttonsDown : buttonsUp)[button] = true;
            }
            buttons[button] = down;
        }

        // "b", "space", "return", "escape", "left shift" ... as Unity names its keys.
        public static KeyCode KeyFromName(string name) =>
            Enum.Parse<KeyCode>(name.Replace(" ", ""), true);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyDown(string name) => pressed.Contains(KeyFromName(name));
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        /// <summary>
        /// Only "Fire1" is known, and it is read from the left mouse button. Any other name gives
        /// false here, whereas Unity throws for a button that is not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && buttonsDown[0];

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
            Array.Clear(buttonsDown);
            Array.Clear(buttonsUp);
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            Array.Clear(buttons);
            mousePosition = Vector3.zero;
        }
    }
}
