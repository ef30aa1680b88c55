// Stand-in for the engine's rendering and asset types (UnityEngine): SpriteRenderer, Canvas, ParticleSystem,
// Sprite, Texture2D, Font, AudioClip, TextAsset, ScreenCapture. Headless: they hold state only; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        internal int maxParticlesRaw = 1000;
        bool playing;
        public Color startColor = Color.white;
        public bool isPlaying => playing;
        public bool isStopped => !playing;

        public void Play() => Play(true);
        public void Play(bool withChildren) => SetPlaying(true, withChildren);
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => SetPlaying(false, withChildren);
        void SetPlaying(bool v, bool withChildren)
        {
            if (!withChildren) { playing = v; return; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = v;
        }

        public MainModule main => new MainModule(this);

        /// <summary>A view onto the system's main settings; setting a property writes through to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public int maxParticles { get => system.maxParticlesRaw; set => system.maxParticlesRaw = value; }
        }
    }

    /// <summary>A UI canvas. A root canvas in ScreenSpaceOverlay mode (the default) sits on the screen: its centre is
    /// at the screen centre and its size is the screen, so UI world positions are screen pixels.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode mode = RenderMode.ScreenSpaceOverlay;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public float scaleFactor = 1f;

        public RenderMode renderMode { get => mode; set { mode = value; if (awoken) FitScreen(); } }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        internal override void EngineAwake() => FitScreen();

        void FitScreen()
        {
            if (gameObject == null || mode != RenderMode.ScreenSpaceOverlay || !isRootCanvas) return;
            if (!(transform is RectTransform rt)) return;
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var s = rt.lossyScale;
            rt.sizeDelta = new Vector2(s.x != 0 ? Screen.width / s.x : Screen.width, s.y != 0 ? Screen.height / s.y : Screen.height);
        }
    }

    /// <summary>Alpha and interactivity for a UI subtree (Selectable.IsInteractable honours interactable).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect => new Rect(0, 0, texture != null ? texture.width : 100, texture != null ? texture.height : 100);
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        public float length;
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes => (byte[])data.Clone();
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A texture with a size only; encoding gives a valid blank (black) PNG of that size.</summary>
    public sealed class Texture2D : Texture
    {
        public readonly TextureFormat format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
        }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public byte[] EncodeToPNG() => Png.Blank(width, height);
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen size; a relative name goes under Application.persistentDataPath (as on a phone).</summary>
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Png.Blank(Screen.width * Math.Max(1, superSize), Screen.height * Math.Max(1, superSize)));
        }
    }

    internal static class Png
    {
        static uint[] crcTable;

        public static byte[] Blank(int w, int h)
        {
            w = Math.Max(1, w); h = Math.Max(1, h);
            var raw = new byte[(w * 3 + 1) * h]; // filter byte 0 + black RGB pixels per row
            byte[] z;
            using (var ms = new MemoryStream())
            {
                using (var zs = new ZLibStream(ms, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
                z = ms.ToArray();
            }
            using var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 2; // 8-bit RGB
            Chunk(o, "IHDR", ihdr);
            Chunk(o, "IDAT", z);
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream o, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, (uint)data.Length); o.Write(len, 0, 4);
            var td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
            data.CopyTo(td, 4);
            o.Write(td, 0, td.Length);
            var c = new byte[4]; BE(c, 0, Crc(td)); o.Write(c, 0, 4);
        }

        static uint Crc(byte[] d)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            uint r = 0xFFFFFFFFu;
            foreach (var b in d) r = crcTable[(r ^ b) & 0xFF] ^ (r >> 8);
            return r ^ 0xFFFFFFFFu;
        }
    }
}
