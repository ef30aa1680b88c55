// Stand-in for the engine's services (UnityEngine): Debug (stdout), Application, Screen, Input (state set by the
// host), Camera (plain orthographic mapping), RectTransformUtility, Physics2D point queries over 2D colliders,
// and Resources (views, data files and blank placeholders). Headless: nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Silences the output (the OnLog event still fires).</summary>
        public static bool Silent;
        public static event Action<LogType, string> OnLog;

        static void Write(LogType type, string text)
        {
            OnLog?.Invoke(type, text);
            if (Silent) return;
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.Out.WriteLine(prefix + text);
        }
        static string S(object o) => o == null ? "Null" : o.ToString();

        public static void Log(object message) => Write(LogType.Log, S(message));
        public static void Log(object message, Object context) => Write(LogType.Log, S(message));
        public static void LogWarning(object message) => Write(LogType.Warning, S(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, S(message));
        public static void LogError(object message) => Write(LogType.Error, S(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, S(message));
        /// <summary>Also kept in Engine.Errors, like the exceptions of lifecycle calls.</summary>
        public static void LogException(Exception exception) { Engine.Errors.Add(exception); Write(LogType.Exception, S(exception)); }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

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
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";
        public static bool isEditor => platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Every URL opened, in order (also printed as "OpenURL: url").</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.Out.WriteLine("OpenURL: " + url);
        }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
        public static float dpi { get; set; } = 326;
    }

    /// <summary>
    /// Pointer state set by the host: Input.SetMouse(pos, down) queues a state; each frame applies the next queued
    /// state (so a press and a release set between two frames are both seen, on consecutive frames) and computes
    /// GetMouseButtonDown/Up from the change. Axes are 0 unless set with SetAxis.
    /// </summary>
    public static class Input
    {
        static readonly Queue<(Vector3 pos, int button, bool? down)> queue = new Queue<(Vector3, int, bool?)>();
        static Vector3 pos;
        static readonly bool[] held = new bool[3], prev = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetMouse(Vector2 position, bool down) => queue.Enqueue((position, 0, down));
        public static void SetMouse(Vector2 position) => queue.Enqueue((position, 0, null));
        public static void SetMouseButton(int button, bool down) => queue.Enqueue((queue.Count > 0 ? queue.Last().pos : pos, button, down));
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        /// <summary>Queued pointer states not yet applied to a frame.</summary>
        public static int PendingCount => queue.Count;

        internal static void BeginFrame()
        {
            Array.Copy(held, prev, held.Length);
            if (queue.Count > 0)
            {
                var (p, b, d) = queue.Dequeue();
                pos = p;
                if (d.HasValue) held[b] = d.Value;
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
        public static bool mousePresent => true;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var v) ? Math.Sign(v) : 0f;
    }

    /// <summary>An orthographic camera looking along +z: world = position.xy + (screen - screenCentre) * (2 * orthographicSize / Screen.height).</summary>
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> allCamerasList = new List<Camera>();
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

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
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
        public static Camera[] allCameras => allCamerasList.Where(c => !c.destroyed && c.isActiveAndEnabled).ToArray();
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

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
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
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
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w);
            var local = rect.InverseTransformPoint(w);
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }

    // ---------------- 2D physics: point queries only ----------------
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        static int nextOrder;
        internal int order;
        public Vector2 offset;
        public bool isTrigger;

        internal override void EngineAwake() { order = ++nextOrder; all.Add(this); }
        internal override void EngineDestroy() { all.Remove(this); }

        internal virtual bool ContainsLocal(Vector2 local) => false;
        /// <summary>Whether the world point lies inside (uses the transform's position, rotation and scale).</summary>
        public bool OverlapPoint(Vector2 point)
        {
            var t = transform;
            var local = t.InverseTransformPoint(new Vector3(point.x, point.y, t.position.z));
            return ContainsLocal(new Vector2(local.x, local.y) - offset);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool ContainsLocal(Vector2 p) => Math.Abs(p.x) <= size.x / 2 && Math.Abs(p.y) <= size.y / 2;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool ContainsLocal(Vector2 p) => p.sqrMagnitude <= radius * radius;
    }

    public static class Physics2D
    {
        /// <summary>All live, active, enabled colliders containing the point, topmost first (smallest z; ties: last created).</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point) => OverlapPointAll(point, -1);
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) =>
            Collider2D.all.Where(c => !c.destroyed && c.isActiveAndEnabled && ((1 << c.gameObject.layer) & layerMask) != 0 && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.order).ToArray();
        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, -1);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            var all = OverlapPointAll(point, layerMask);
            return all.Length > 0 ? all[0] : null;
        }
    }

    // ---------------- Resources ----------------
    /// <summary>
    /// Loads from ResourcesRoot (default: the "Resources" folder beside the running assembly). GameObject: the view
    /// file &lt;path&gt;.json as a prefab asset (not live; Instantiate makes live copies). TextAsset: &lt;path&gt;.txt,
    /// .json, .csv or .bytes. Sprite, Font, AudioClip, Texture2D: a blank placeholder named after the file
    /// (missing art). Everything is cached per path and type.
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
            if (type == typeof(AudioClip)) return new AudioClip { name = leaf };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = leaf };
            return null;
        }

        public static void UnloadUnusedAssets() { }
    }
}
