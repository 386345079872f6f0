// Stand-in for Unity's modules as the game calls them: time, input, logging, resources, scenes, 2D physics,
// the camera, and sound, animation, particles and sprites, which keep their state and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// This always equals fixedDeltaTime here, while in Unity it is the last frame's duration
        /// outside FixedUpdate.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> ButtonsDown = new HashSet<string>();
        internal static readonly HashSet<string> KeysDown = new HashSet<string>();
        internal static readonly HashSet<int> MouseButtonsDown = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// An unknown axis gives 0 here, whereas Unity throws an ArgumentException for an axis or
        /// button that is not set up. GetButtonDown below likewise just returns false.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var value) ? value : 0f;
        public static bool GetButtonDown(string buttonName) => ButtonsDown.Contains(buttonName);
        public static bool GetKeyDown(string name) => KeysDown.Contains(name);
        public static bool GetMouseButtonDown(int button) => MouseButtonsDown.Contains(button);

        internal static void EndFrame()
        {
            ButtonsDown.Clear();
            KeysDown.Clear();
            MouseButtonsDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            Axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
    }

    public static class Application
    {
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain settable fields with fixed values here; in Unity they are read-only and
        /// follow the real window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> Assets = new List<(string, Object)>();

        public static T Load<T>(string path) where T : Object =>
            Assets.Where(entry => entry.path == path).Select(entry => As<T>(entry.asset)).FirstOrDefault(asset => asset != null);

        public static T[] LoadAll<T>(string path) where T : Object =>
            Assets.Where(entry => entry.path.StartsWith(path + "/")).Select(entry => As<T>(entry.asset)).Where(asset => asset != null).ToArray();

        static T As<T>(Object asset) where T : Object => asset as T ?? (asset as GameObject)?.GetComponent<T>();
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => Engine.Layers.Contains(layerName) ? 8 + Engine.Layers.IndexOf(layerName) : -1;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        private Vector2 _force;

        public void AddForce(Vector2 force) => _force += force;

        internal void Step(float deltaTime)
        {
            velocity = (velocity + _force / mass * deltaTime) * (1f / (1f + drag * deltaTime));
            _force = Vector2.zero;
            transform.position += (Vector3)(velocity * deltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public Color backgroundColor;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.enabled && camera.gameObject.tag == "MainCamera");

        // Perspective, looking along the camera's forward: z is the distance from the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((position.x / Screen.width * 2 - 1) * halfHeight * aspect, (position.y / Screen.height * 2 - 1) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// Once set, isPlaying stays true here because nothing plays. In Unity it is read-only and
        /// turns false when the clip ends. The same holds for ParticleSystem below.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> Triggers = new List<string>();

        public void SetTrigger(string name) => Triggers.Add(name);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public enum RuntimeInitializeLoadType
    {
        BeforeSceneLoad,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public sealed class MultilineAttribute : Attribute { }
    public sealed class SerializeFieldAttribute : Attribute { }
    public sealed class SpaceAttribute : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped here, while Unity keeps it in a header field; RangeAttribute below
        /// likewise drops the min and max that Unity stores.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => Engine.Scenes[buildIndex].name;
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.PendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.Scenes.FindIndex(scene => scene.name == sceneName));
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
