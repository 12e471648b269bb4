// Stand-in of the Unity engine for this project (not the engine): the legacy Input and the Input
// System's players, actions and devices. Everything reads what the host sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The members here are numbered in order from zero, so their integer values differ from
    /// Unity's KeyCode, where for example Space is 32 and A is 97.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Return, Escape, Tab, Backspace,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetButton(string buttonName) => buttonsHeld.Contains(buttonName);
        /// <summary>
        /// An axis name that was never set reads as 0 here; Unity throws an ArgumentException for
        /// an axis not set up in the Input Manager. GetButton and GetButtonDown likewise just give
        /// false for an unknown name instead of throwing.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            foreach (InputSystem.Gamepad pad in InputSystem.Gamepad.all) pad.startButton.wasPressedThisFrame = false;
        }

        internal static void Reset()
        {
            keysHeld.Clear();
            buttonsHeld.Clear();
            axes.Clear();
            EndFrame();
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
        private static int nextId;
        public int deviceId { get; } = ++nextId;
    }

    public class ButtonControl
    {
        public bool wasPressedThisFrame { get; internal set; }

        // Host side: presses the button for the coming frame.
        public void Press() => wasPressedThisFrame = true;
    }

    public class Gamepad : InputDevice
    {
        private static readonly List<Gamepad> pads = new List<Gamepad>();
        public static IReadOnlyList<Gamepad> all => pads;
        public static Gamepad current => pads.Count == 0 ? null : pads[pads.Count - 1];
        public ButtonControl startButton { get; } = new ButtonControl();

        // Host side: plugs in a new gamepad.
        public static Gamepad Add()
        {
            var pad = new Gamepad();
            pads.Add(pad);
            InputSystem.devices.Add(pad);
            return pad;
        }

        internal static void RemoveAll()
        {
            foreach (Gamepad pad in pads) InputSystem.devices.Remove(pad);
            pads.Clear();
        }
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// This keyboard is created once and registered at first use, so current is never null
        /// here, while the Input System gives null when no keyboard is connected.
        /// </summary>
        public static Keyboard current { get; } = InputSystem.Register(new Keyboard());
    }

    public static class InputSystem
    {
        internal static readonly List<InputDevice> devices = new List<InputDevice>();

        internal static T Register<T>(T device) where T : InputDevice
        {
            devices.Add(device);
            return device;
        }

        public static InputDevice GetDeviceById(int deviceId) =>
            deviceId == Keyboard.current.deviceId ? Keyboard.current : devices.FirstOrDefault(d => d.deviceId == deviceId);
    }

    [Serializable]
    public class InputAction
    {
        public string name;
        [NonSerialized] private object value;

        public InputAction(string name) { this.name = name; }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public bool IsPressed() => value switch
        {
            null => false,
            Vector2 v => v.sqrMagnitude > 0f,
            float f => f > 0.5f,
            bool b => b,
            _ => true
        };

        /// <summary>
        /// A value of another type gives default(T) here, whereas the Input System throws when the
        /// requested type does not match the control's value type.
        /// </summary>
        public T ReadValue<T>() => value is T t ? t : default;

        // Host side: sets the value as a device would, raising performed, or canceled when it goes
        // back to rest.
        public void Set(object newValue)
        {
            value = newValue;
            var context = new CallbackContext(this);
            if (IsPressed()) performed?.Invoke(context);
            else canceled?.Invoke(context);
        }

        public struct CallbackContext
        {
            private readonly InputAction action;
            internal CallbackContext(InputAction action) { this.action = action; }
            public T ReadValue<T>() => action.ReadValue<T>();
        }
    }

    [Serializable]
    public class InputActionMap
    {
        public string name;
        public List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name, params string[] actionNames)
        {
            this.name = name;
            foreach (string actionName in actionNames) actions.Add(new InputAction(actionName));
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = actions.Find(a => a.name == actionNameOrId);
            if (found == null && throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + name + "'");
            return found;
        }

        /// <summary>
        /// The body is empty, so nothing is disabled and Set still raises events afterwards; in the
        /// Input System this disables every action in the map.
        /// </summary>
        public void Disable() { }
    }

    public class PlayerInput : MonoBehaviour
    {
        // Each copy of a rider gets its own copy of this map.
        public InputActionMap actions = new InputActionMap("Player");
        [NonSerialized] internal int index = -1;
        [NonSerialized] private readonly List<InputDevice> pairedDevices = new List<InputDevice>();

        public int playerIndex => index;
        public IReadOnlyList<InputDevice> devices => pairedDevices;
        public InputActionMap currentActionMap => actions;

        public bool SwitchCurrentControlScheme(params InputDevice[] devices)
        {
            pairedDevices.Clear();
            pairedDevices.AddRange(devices);
            return true;
        }
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public static PlayerInputManager instance { get; private set; }
        public GameObject playerPrefab;
        public int maxPlayerCount = 2;
        [SerializeField] private bool allowJoining = true;
        [NonSerialized] private readonly List<PlayerInput> players = new List<PlayerInput>();

        public bool joiningEnabled => allowJoining;
        public void EnableJoining() => allowJoining = true;
        public void DisableJoining() => allowJoining = false;

        private void OnEnable() => instance = this;

        private void OnDisable()
        {
            if (instance == this) instance = null;
        }

        // Copies the player prefab with the lowest free index and the given device, then sends
        // OnPlayerJoined to this object; nothing joins at the maximum.
        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null, InputDevice pairWithDevice = null)
        {
            players.RemoveAll(p => p == null);
            if (players.Count >= maxPlayerCount) return null;
            // The playerIndex, splitScreenIndex and controlScheme arguments are ignored and the
            // lowest free index is always taken, whereas the Input System uses a non-negative
            // playerIndex as given.
            int index = 0;
            while (players.Any(p => p.playerIndex == index)) index++;
            GameObject copy = Instantiate(playerPrefab);
            PlayerInput input = copy.GetComponent<PlayerInput>();
            input.index = index;
            if (pairWithDevice != null) input.SwitchCurrentControlScheme(pairWithDevice);
            players.Add(input);
            SendMessage("OnPlayerJoined", input);
            return input;
        }
    }
}
