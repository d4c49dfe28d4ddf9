// A stand-in for Unity's Input System, not the engine: the host sets keys down and up, the scripts read them.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }

        /// <summary>The host's hand on the key.</summary>
        public void SetDown(bool down)
        {
            wasPressedThisFrame |= down && !isPressed;
            isPressed = down;
        }

        internal void EndFrame() => wasPressedThisFrame = false;
    }

    public class KeyControl : ButtonControl { }

    public class Keyboard
    {
        private readonly Dictionary<string, KeyControl> _keys = new Dictionary<string, KeyControl>(StringComparer.OrdinalIgnoreCase);

        public static Keyboard current { get; internal set; } = new Keyboard();

        /// <summary>A key by its name: w, a, s, d, upArrow, j, space, e, escape...</summary>
        public KeyControl this[string name] => _keys.TryGetValue(name, out KeyControl key) ? key : _keys[name] = new KeyControl();

        public KeyControl wKey => this["w"];
        public KeyControl aKey => this["a"];
        public KeyControl sKey => this["s"];
        public KeyControl dKey => this["d"];
        public KeyControl upArrowKey => this["upArrow"];
        public KeyControl downArrowKey => this["downArrow"];
        public KeyControl leftArrowKey => this["leftArrow"];
        public KeyControl rightArrowKey => this["rightArrow"];
        public KeyControl jKey => this["j"];
        public KeyControl spaceKey => this["space"];
        public KeyControl eKey => this["e"];
        public KeyControl escapeKey => this["escape"];

        internal void EndFrame()
        {
            foreach (KeyControl key in _keys.Values) key.EndFrame();
        }
    }

    public class Vector2Control
    {
        /// <summary>Where the host puts the pointer.</summary>
        public Vector2 value { get; set; }

        public Vector2 ReadValue() => value;
    }

    public class Mouse
    {
        public static Mouse current { get; internal set; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
    }

    [Serializable]
    public class InputAction { }
}
