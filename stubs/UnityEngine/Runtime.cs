// Stand-in for the engine's runtime services: time, input, application paths, logging, camera,
// physics raycasts, renderers, textures, sound and animation records.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape, F }
    public enum TouchPhase { Began, Moved, Ended }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum TextureFormat { RGB24 }
    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum CursorLockMode { None, Locked }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    /// <summary>The current frame's input; the example sets it before a frame and the frame clears it.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();

        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Clear()
        {
            mouseDown.Clear(); mouseUp.Clear(); keysDown.Clear(); keysUp.Clear(); touches.Clear();
        }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "PortfolioData");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Created when read if missing, as the engine guarantees.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled camera, unlike Unity, which takes the first enabled one tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled);
        /// <summary>
        /// Ignores the screen point and always casts along the camera's forward axis, unlike Unity,
        /// which casts through that point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box, axis-aligned at its object's world position, that the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = ~0)
        {
            hit = default;
            float best = maxDistance;
            // The layer mask is ignored and boxes keep world axes when their object turns, unlike
            // Unity, which filters by layer and turns boxes with their object.
            foreach (BoxCollider box in Engine.Active<BoxCollider>())
            {
                if (!box.enabled) continue;
                Vector3 centre = box.transform.position, half = Vector3.Scale(box.size, box.transform.lossyScale) / 2;
                float near = 0, far = best;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float o = Get(ray.origin, axis), d = Get(ray.direction, axis), c = Get(centre, axis), h = Math.Abs(Get(half, axis));
                    if (Math.Abs(d) < 1e-7f) { if (Math.Abs(o - c) > h) near = float.MaxValue; continue; }
                    float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far || near > best) continue;
                best = near;
                hit = new RaycastHit { collider = box, point = ray.origin + ray.direction * near, distance = near };
            }
            return hit.collider != null;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    /// <summary>Keeps the colours and textures set on it by name.</summary>
    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        public void SetColor(string name, Color color) => colors[name] = color;
        public void SetTexture(string name, Texture2D texture) => textures[name] = texture;
        public Texture2D GetTexture(string name) => textures.TryGetValue(name, out Texture2D t) ? t : null;
    }

    public class MeshRenderer : Behaviour
    {
        public Material material { get; set; } = new Material();
    }

    /// <summary>Keeps the bytes it loads; no image is decoded or drawn.</summary>
    public class Texture2D : Object
    {
        public int width, height;
        byte[] data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
        public byte[] EncodeToJPG() => data;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Font : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    /// <summary>Records the state it was asked to play.</summary>
    public class Animator : Behaviour
    {
        public string played;
        public void Play(string stateName) => played = stateName;
    }

    /// <summary>Counts the times it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute;
        public int plays;
        public void Play() => plays++;
    }
}
