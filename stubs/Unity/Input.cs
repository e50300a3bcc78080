// Stand-in for the Unity engine's input (not part of the game): the Input System's actions and
// devices and the old Input class. The host presses controls with InputSystem.Press.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Interactions;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Space = 32 }

    public static class Input
    {
        internal static readonly Dictionary<string, int> pressedAt = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        public static bool GetKeyDown(KeyCode key) => pressedAt.TryGetValue("<Keyboard>/" + key, out var f) && f == Time.frameCount;
        public static bool GetMouseButtonDown(int button) =>
            pressedAt.TryGetValue(button == 0 ? "<Mouse>/leftButton" : button == 1 ? "<Mouse>/rightButton" : "<Mouse>/middleButton", out var f) && f == Time.frameCount;
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public interface IInputInteraction { }

    public static class InputSystem
    {
        internal static readonly List<InputAction> enabled = new List<InputAction>();

        /// <summary>Presses and releases a control (such as "&lt;Keyboard&gt;/i" or "&lt;Mouse&gt;/leftButton"):
        /// every enabled action bound to it runs started, performed and canceled; Input.GetKeyDown sees it next frame.</summary>
        public static void Press(string controlPath)
        {
            Input.pressedAt[controlPath] = Time.frameCount + 1;
            foreach (var action in enabled.Where(a => a.bindings.Any(b => string.Equals(b, controlPath, StringComparison.OrdinalIgnoreCase))).ToList())
                action.Fire();
        }
    }

    public class InputAction : IDisposable
    {
        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
            public IInputInteraction interaction { get; internal set; }
            /// <summary>
            /// Always returns the type's default value, such as a zero vector or false, unlike the
            /// Input System, which reads the bound control's current value.
            /// </summary>
            public T ReadValue<T>() where T : struct => default;
        }

        public struct BindingSyntax
        {
            internal InputAction action;
            /// <summary>
            /// The interaction string is ignored and the binding stays as it was, whereas the Input
            /// System adds that interaction to the binding.
            /// </summary>
            public BindingSyntax WithInteraction(string interaction) => this;
        }

        public string name { get; }
        public InputActionType type { get; }
        internal readonly List<string> bindings = new List<string>();
        public event Action<CallbackContext> started, performed, canceled;
        public bool enabled => InputSystem.enabled.Contains(this);

        /// <summary>
        /// Only name, type and binding are kept; interactions, processors and the expected control
        /// type are ignored here, unlike the Input System, which applies them to the action.
        /// </summary>
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) bindings.Add(binding);
        }

        public BindingSyntax AddBinding(string path)
        {
            bindings.Add(path);
            return new BindingSyntax { action = this };
        }

        public void Enable() { if (!enabled) InputSystem.enabled.Add(this); }
        public void Disable() => InputSystem.enabled.Remove(this);
        public void Dispose() => Disable();

        /// <summary>
        /// Raises started, performed and canceled back to back with a press interaction whatever
        /// interactions the action was given; the Input System raises these phases as the control
        /// actually changes.
        /// </summary>
        internal void Fire()
        {
            var ctx = new CallbackContext { action = this, interaction = new PressInteraction() };
            started?.Invoke(ctx);
            performed?.Invoke(ctx);
            canceled?.Invoke(ctx);
        }
    }

    public class InputActionMap
    {
        public string name { get; }
        readonly List<InputAction> actions = new List<InputAction>();
        public InputActionMap(string name = null) { this.name = name; }
        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string processors = null, string groups = null, string expectedControlLayout = null)
        {
            var a = new InputAction(name, type, binding, interactions, processors);
            actions.Add(a);
            return a;
        }
        public void Enable() { foreach (var a in actions) a.Enable(); }
        public void Disable() { foreach (var a in actions) a.Disable(); }
        public void Dispose() => Disable();
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> maps = new List<InputActionMap>();
        public InputActionMap AddActionMap(string name)
        {
            var m = new InputActionMap(name);
            maps.Add(m);
            return m;
        }
        public void Enable() { foreach (var m in maps) m.Enable(); }
        public void Disable() { foreach (var m in maps) m.Disable(); }
    }

    public class Vector2Control
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
    }

    public class Mouse
    {
        /// <summary>The pointer position in screen pixels; the host sets it.</summary>
        public readonly Vector2Control position = new Vector2Control();
        public static Mouse current { get; } = new Mouse();
        public void SetPosition(Vector2 screenPosition) => position.value = screenPosition;
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
    }

    public class TouchControl
    {
        public readonly Vector2Control position = new Vector2Control();
    }

    /// <summary>There is no touch screen here.</summary>
    public class Touchscreen
    {
        public static Touchscreen current => null;
        public TouchControl primaryTouch { get; } = new TouchControl();
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    public class PressInteraction : IInputInteraction { }
    public class TapInteraction : IInputInteraction { }
    public class HoldInteraction : IInputInteraction { }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : Behaviour { }
}
