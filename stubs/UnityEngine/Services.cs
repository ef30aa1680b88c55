// Stand-in for the engine's services (UnityEngine): Debug (stdout), Application, Screen, Input (state set by the
// host), Camera (plain orthographic mapping), RectTransformUtility, Physics2D point queries over 2D colliders,
// and Resources (views, data files and blank placeholders). Headless: nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Silences the output.</summary>
        public static bool Silent;

        static void Write(LogType type, string text)
        {
            if (Silent) return;
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.Out.WriteLine(prefix + text);
        }
        static string S(object o) => o == null ? "Null" : o.ToString();

        public static void Log(object message) => Write(LogType.Log, S(message));
        public static void LogWarning(object message) => Write(LogType.Warning, S(message));
        public static void LogError(object message) => Write(LogType.Error, S(message));
        /// <summary>Also kept in Engine.Errors, like the exceptions of lifecycle calls.</summary>
        public static void LogException(Exception exception) { Engine.Errors.Add(exception); Write(LogType.Exception, S(exception)); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16,
    }

    public enum SystemLanguage
    {
        English, Japanese,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    /// <summary>Settings of the host with plain defaults.</summary>
    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-headless-data");
        /// <summary>A folder the host sets; created on first use.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.IPhonePlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Printed as "OpenURL: url".</summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
    }

    /// <summary>
    /// Pointer state set by the host: Input.SetMouse(pos, down) queues a state; each frame applies the next queued
    /// state (so a press and a release set between two frames are both seen, on consecutive frames) and computes
    /// GetMouseButtonDown/Up from the change. Axes are 0 unless set with SetAxis.
    /// </summary>
    public static class Input
    {
        static readonly Queue<(Vector3 pos, bool down)> queue = new Queue<(Vector3, bool)>();
        static Vector3 pos;
        static readonly bool[] held = new bool[3], prev = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetMouse(Vector2 position, bool down) => queue.Enqueue((position, down));
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void BeginFrame()
        {
            Array.Copy(held, prev, held.Length);
            if (queue.Count > 0)
            {
                var (p, d) = queue.Dequeue();
                pos = p;
                held[0] = d;
            }
        }
        internal static void ResetState()
        {
            queue.Clear(); axes.Clear(); pos = Vector3.zero;
            Array.Clear(held, 0, held.Length); Array.Clear(prev, 0, prev.Length);
        }

        public static Vector3 mousePosition => pos;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => held[button] && !prev[button];
        public static bool GetMouseButtonUp(int button) => !held[button] && prev[button];
        public static int touchCount => 0;
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var v) ? Math.Sign(v) : 0f;
    }

    /// <summary>An orthographic camera looking along +z: world = position.xy + (screen - screenCentre) * (2 * orthographicSize / Screen.height).</summary>
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> allCamerasList = new List<Camera>();
        public float orthographicSize = 5f;

        internal override void EngineAwake() { if (!allCamerasList.Contains(this)) allCamerasList.Add(this); }
        internal override void EngineDestroy() { allCamerasList.Remove(this); }

        /// <summary>The first live active camera tagged "MainCamera", else the first live active camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in allCamerasList)
                {
                    if (c.destroyed || !c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position; float k = UnitsPerPixel;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position; float k = UnitsPerPixel;
            return new Vector3((w.x - c.x) / k + Screen.width / 2f, (w.y - c.y) / k + Screen.height / 2f, w.z - c.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point on the rectangle's plane; with a null camera the canvas space is the screen space.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect != null ? rect.position.z : 0f;
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, z); return true; }
            var w = cam.ScreenToWorldPoint(screenPoint);
            worldPoint = new Vector3(w.x, w.y, z);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    // ---------------- 2D physics: point queries only ----------------
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        static int nextOrder;
        internal int order;

        internal override void EngineAwake() { order = ++nextOrder; all.Add(this); }
        internal override void EngineDestroy() { all.Remove(this); }

        internal virtual bool ContainsLocal(Vector2 local) => false;
        /// <summary>Whether the world point lies inside (uses the transform's position, rotation and scale).</summary>
        public bool OverlapPoint(Vector2 point)
        {
            var t = transform;
            var local = t.InverseTransformPoint(new Vector3(point.x, point.y, t.position.z));
            return ContainsLocal(new Vector2(local.x, local.y));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool ContainsLocal(Vector2 p) => Math.Abs(p.x) <= size.x / 2 && Math.Abs(p.y) <= size.y / 2;
    }

    public static class Physics2D
    {
        /// <summary>The topmost live, active, enabled collider containing the point (smallest z; ties: last created), or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point) =>
            Collider2D.all.Where(c => !c.destroyed && c.isActiveAndEnabled && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.order).FirstOrDefault();
    }

    // ---------------- Resources ----------------
    /// <summary>
    /// Loads from ResourcesRoot (default: the "Resources" folder beside the running assembly). GameObject: the view
    /// file &lt;path&gt;.json as a prefab asset (not live; Instantiate makes live copies). TextAsset: &lt;path&gt;.txt,
    /// .json, .csv or .bytes. Sprite, Font: a blank placeholder named after the file (missing art). Everything is cached per path and type.
    /// </summary>
    public static class Resources
    {
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            var type = systemTypeInstance ?? typeof(Object);
            if (cache.TryGetValue((path, type), out var hit) && (hit == null || !hit.destroyed)) return hit;
            if (type == typeof(Object))
                foreach (var t in new[] { typeof(GameObject), typeof(TextAsset) })
                    if (cache.TryGetValue((path, t), out hit) && hit != null && !hit.destroyed) return hit;
            Object result = LoadUncached(path, type);
            cache[(path, type)] = result;
            if (result != null) cache[(path, result.GetType())] = result;
            return result;
        }

        static string FileFor(string path, params string[] exts)
        {
            foreach (var e in exts)
            {
                var f = Path.Combine(ResourcesRoot, path + e);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        static Object LoadUncached(string path, Type type)
        {
            string leaf = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var f = FileFor(path, ".json");
                if (f != null && (type == typeof(GameObject) || ViewLoader.LooksLikeView(f))) return ViewLoader.LoadPrefab(f, path);
                if (type == typeof(GameObject)) return null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var f = FileFor(path, ".txt", ".json", ".csv", ".bytes", ".xml", ".yaml");
                if (f != null) return new TextAsset(File.ReadAllBytes(f)) { name = leaf };
                return null;
            }
            if (type == typeof(Sprite)) return new Sprite { name = leaf };
            if (type == typeof(Font)) return new Font(leaf);
            return null;
        }
    }
}
