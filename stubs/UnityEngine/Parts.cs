// Stand-in for the engine's plain parts (Time, Input, Camera, Animator, Renderer, Material, Sprite,
// Texture2D, AudioSource, Debug), the UI package (Image, Slider, Button), TextMeshPro's text and the
// Input System's callback context. Nothing is drawn and no sound is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        None,
        E,
        F,
        Q,
        Mouse0,
        Mouse1,
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static HashSet<KeyCode> pressed = new(), down = new();

        /// <summary>
        /// True during the one frame after the host pressed the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static void Press(KeyCode key) => pressed.Add(key);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new();
        }
    }

    /// <summary>
    /// Orthographic: orthographicSize is half the view's height in world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800, pixelHeight = 600;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float unit = orthographicSize * 2 / pixelHeight;
            Vector3 offset = new((position.x - pixelWidth / 2f) * unit, (position.y - pixelHeight / 2f) * unit, 0);
            return new Ray(transform.position + transform.rotation * offset, transform.forward);
        }
    }

    /// <summary>
    /// Keeps the parameters that it is given; there are no clips to play.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new();
        readonly Dictionary<string, bool> bools = new();

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Renderer : Behaviour
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object { }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    /// <summary>
    /// With no audio device nothing is ever playing; Play writes a line naming the sound and its pitch.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying => false;

        public void Play() => Debug.Log($"sound {name} pitch {pitch:0.00}");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new();

        public void AddListener(Action call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => new List<Action>(listeners).ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount;
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        [SerializeField] private float current;

        /// <summary>
        /// Clamped between minValue and maxValue.
        /// </summary>
        public float value
        {
            get => current;
            set => current = Math.Max(minValue, Math.Min(maxValue, value));
        }
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; } = new();
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        /// <summary>
        /// Made by the host in the place of the engine's PlayerInput.
        /// </summary>
        public struct CallbackContext
        {
            readonly object value;

            public CallbackContext(object value, bool canceled)
            {
                this.value = value;
                this.canceled = canceled;
            }

            public bool canceled { get; }

            public T ReadValue<T>() where T : struct => (T)value;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
