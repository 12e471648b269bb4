// Stand-in of the Unity engine for this project (not the engine): renderers, materials, lights,
// particles, cameras, audio, time, logging, resources and the application. They keep what is set
// and give it back; audio plays and log lines are recorded for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        [NonSerialized] internal bool isInstance;

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        private Material[] slots = new Material[0];

        // Reading gives the renderer's own copies, made once per slot, named as the engine names them.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i] != null && !slots[i].isInstance)
                    {
                        slots[i] = new Material(slots[i]) { name = slots[i].name + " (Instance)", isInstance = true };
                    }
                }
                return (Material[])slots.Clone();
            }
            set => slots = (Material[])value.Clone();
        }

        public Material material
        {
            get => slots.Length == 0 ? null : materials[0];
            set
            {
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }


    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class ReflectionProbe : Behaviour
    {
        public Rendering.ReflectionProbeMode mode;
        public Rendering.ReflectionProbeRefreshMode refreshMode;
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
        internal GameObject other;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool playing;
        internal float rate = 10f;
        [NonSerialized] internal readonly List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public EmissionModule emission => new EmissionModule(this);

        public int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            foreach (ParticleCollisionEvent e in collisionEvents) if (e.other == other) events.Add(e);
            return events.Count;
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime
            {
                get => system.rate;
                // Only the constant is kept; Unity's MinMaxCurve curve and random modes are lost
                // here.
                set => system.rate = value.constant;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>()) if (cam.enabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }
    }

    public class CanvasGroup : Component { }

    public class AudioListener : Behaviour { }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        [NonSerialized] private bool playing;

        public bool isPlaying => playing;

        public void Play()
        {
            playing = true;
            Engine.Sounds.Add((clip != null ? clip.name : "null") + " @" + volume.ToString("0.##"));
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) =>
            Engine.Sounds.Add((oneShot != null ? oneShot.name : "null") + " @" + (volume * volumeScale).ToString("0.##"));
    }

    public static class Time
    {
        internal static float now, delta, fixedNow;
        internal static int frames;
        public static float time => now;
        public static float deltaTime => delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount => frames;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log("Log", message);
        /// <summary>
        /// The context is ignored here; Unity uses it to link the console line to that object.
        /// </summary>
        public static void Log(object message, Object context) => Engine.Log("Log", message);
        public static void LogWarning(object message) => Engine.Log("Warning", message);
        public static void LogError(object message) => Engine.Log("Error", message);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object =>
            Engine.Resources.TryGetValue(path, out Object found) ? found as T : null;
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only records the request; a Unity player would exit.
            Engine.Log("Log", "Application.Quit");
            Engine.QuitRequested = true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum ReflectionProbeMode { Baked, Realtime, Custom }
    public enum ReflectionProbeRefreshMode { OnAwake, EveryFrame, ViaScripting }
}

namespace UnityEngine.Serialization
{
    // Present so that `using UnityEngine.Serialization;` compiles; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.UIElements
{
    // Present so that `using UnityEngine.UIElements;` compiles; nothing in it is used.
    internal static class NamespaceMarker { }
}
