// Stand-in for the engine's rendering and asset types (UnityEngine): SpriteRenderer, Canvas, ParticleSystem,
// Sprite, Texture2D, Font, TextAsset, ScreenCapture. Headless: they hold state only; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4 }
    public enum TextureFormat { RGB24 = 3 }
    public enum RenderMode { ScreenSpaceOverlay = 0, WorldSpace = 2 }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        internal int maxParticlesRaw = 1000;
        public Color startColor = Color.white;
        /// <summary>Nothing is drawn.</summary>
        public void Play() { }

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
    }

    public class Sprite : Object { }

    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    /// <summary>A texture with a size only; encoding gives a valid blank (black) PNG of that size.</summary>
    public sealed class Texture2D : Object
    {
        readonly int width, height;
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height;
        }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] EncodeToPNG() => Png.Blank(width, height);
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen size; a relative name goes under Application.persistentDataPath (as on a phone).</summary>
        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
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
