// Stand-in for Unity's renderers, textures, immediate GUI, sound, animation and UI widgets. Nothing
// is drawn or heard: each keeps its state for the host to read. EncodeToPNG writes a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    /// <summary>Keeps the points of the drawn line.</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }

        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    /// <summary>Pixels start blank (transparent black); ReadPixels copies blank pixels, as nothing is drawn.</summary>
    public class Texture2D : Texture
    {
        readonly Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = new Color32();
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 p = pixels[y * width + x];
                    raw.Write(new[] { p.r, p.g, p.b, p.a }, 0, 4);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
                raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// All three arguments are ignored and the sprite keeps no texture, unlike Unity, whose
        /// sprite refers to the texture, rect and pivot it was made from.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public enum EventType { Repaint }

    /// <summary>The GUI event that OnGUI handles: the stand-in calls OnGUI once a frame, for its repaint.</summary>
    public class Event
    {
        public static Event current { get; } = new Event();
        public EventType type { get { return EventType.Repaint; } }
    }

    /// <summary>Keeps what was drawn in this frame's OnGUI pass.</summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static readonly List<string> labels = new List<string>();
        public static readonly List<Color> drawnTextures = new List<Color>();

        internal static void BeginPass()
        {
            labels.Clear();
            drawnTextures.Clear();
        }

        public static void DrawTexture(Rect position, Texture image) { drawnTextures.Add(color); }

        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>How many times Play was called, for the host to read.</summary>
        public int plays { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called, whereas Unity clears it once the clip has
        /// finished playing.
        /// </summary>
        public void Play() { isPlaying = true; plays++; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>Keeps the parameters set on it.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        public readonly List<int> triggers = new List<int>();

        /// <summary>A hash that is the same in every run (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void SetInteger(int id, int value) { integers[id] = value; }
        /// <summary>
        /// Triggers pile up in the list and are never reset here, whereas Unity resets a trigger
        /// when a transition uses it.
        /// </summary>
        public void SetTrigger(int id) { triggers.Add(id); }
        public int GetInteger(string name) { return integers.TryGetValue(StringToHash(name), out int v) ? v : 0; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour { }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float maxValue = 1f;
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public bool horizontal = true;
    }
}
