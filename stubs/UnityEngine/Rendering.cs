// Stand-in for UnityEngine's rendering types (Camera, Mesh, MeshFilter, Renderer, Material, Texture2D, Sprite, TextMesh, Font, GUI): plain state holders; nothing is drawn, screen reads are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        // The stand-in's projections are orthographic only (a 2D game).
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        // First enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.go.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Enabled cameras on active objects.
        public static Camera[] allCameras => Array.ConvertAll(SceneComponents(typeof(Camera), false).FindAll(c => ((Camera)c).enabled).ToArray(), c => (Camera)c);

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = rect;
            return new Vector3((position.x - r.x * Screen.width) / (r.width * Screen.width), (position.y - r.y * Screen.height) / (r.height * Screen.height), position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = rect;
            return new Vector3((r.x + position.x * r.width) * Screen.width, (r.y + position.y * r.height) * Screen.height, position.z);
        }

        // Screen z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * HalfWidth, (v.y - 0.5f) * 2f * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector3 v = new Vector3(local.x / (2f * HalfWidth) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
            return ViewportToScreenPoint(v);
        }

        float HalfWidth
        {
            get
            {
                Rect r = rect;
                return orthographicSize * (r.width * Screen.width) / (r.height * Screen.height);
            }
        }
    }

    public sealed class Mesh : Object
    {
        public Mesh() => name = "";

        public Vector2[] uv { get; set; } = new Vector2[0];

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.uv = (Vector2[])uv.Clone();
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        [NotCloned]
        bool own;

        // A per-filter instance, made on first use.
        public Mesh mesh
        {
            get
            {
                if (!own || shared == null)
                {
                    shared = shared != null ? shared.Copy() : new Mesh();
                    own = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }

        public Mesh sharedMesh
        {
            get { return shared; }
            set
            {
                shared = value;
                own = false;
            }
        }
    }

    public class Renderer : Component
    {
        Material mat;
        [NotCloned]
        bool own;

        public bool enabled { get; set; } = true;

        // A per-renderer copy made on first get, unless one was assigned.
        public Material material
        {
            get
            {
                if (!own || mat == null)
                {
                    mat = mat != null ? new Material(mat) : new Material("Default-Material");
                    mat.name += " (Instance)";
                    own = true;
                }
                return mat;
            }
            set
            {
                mat = value;
                own = true;
            }
        }

        public Material sharedMaterial
        {
            get { return mat; }
            set
            {
                mat = value;
                own = false;
            }
        }

        /// <summary>
        /// Unlike Unity, which returns one material per sub-mesh, this stub gives a one-element
        /// array built from the `material` getter. The getter can make an instance. The setter
        /// keeps only the first element, and takes null for a null or empty array.
        /// </summary>
        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Material : Object
    {
        internal Material(string name) => this.name = name;

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
        }

        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Object CloneAsset()
        {
            Material m = new Material(this);
            m.name = name + "(Clone)";
            return m;
        }
    }

    public enum TextureFormat
    {
        ARGB32 = 5,
        RGB24 = 3,
        RGBA32 = 4,
    }

    public class Texture : Object
    {
        internal int w;
        internal int h;

        internal Texture()
        {
        }

        public virtual int width
        {
            get { return w; }
            set { w = value; }
        }

        public virtual int height
        {
            get { return h; }
            set { h = value; }
        }
    }

    public sealed class Texture2D : Texture
    {
        readonly TextureFormat format = TextureFormat.RGBA32;
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            name = "";
        }

        /// <summary>
        /// The `mipChain` argument is ignored, and the texture has a single level. Unity builds
        /// mipmap levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height)
        {
            format = textureFormat;
        }

        internal Texture2D(string name, int width, int height)
            : this(width, height)
        {
            this.name = name;
        }

        Color[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != w * h)
                {
                    pixels = new Color[w * h];
                }
                return pixels;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
            {
                Pixels[y * w + x] = color;
            }
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return Pixels[y * w + x];
        }

        /// <summary>
        /// Empty in this stub. Unity's Apply uploads the pixels set on the CPU to the GPU copy of
        /// the texture. Here `GetPixel` and `EncodeToPNG` read the `Pixels` array directly, so
        /// changes show with or without this call.
        /// </summary>
        public void Apply()
        {
        }

        // The stand-in's screen is blank: the read area becomes black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int rw = (int)source.width;
            int rh = (int)source.height;
            for (int y = destY; y < destY + rh; y++)
            {
                for (int x = destX; x < destX + rw; x++)
                {
                    SetPixel(x, y, Color.black);
                }
            }
        }

        // A real PNG of the pixels (RGB for RGB24, otherwise RGBA); row 0 is the bottom, as in Unity.
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * channels];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color c = Pixels[y * w + x];
                        int o = 1 + x * channels;
                        row[o] = ToByte(c.r);
                        row[o + 1] = ToByte(c.g);
                        row[o + 2] = ToByte(c.b);
                        if (alpha)
                        {
                            row[o + 3] = ToByte(c.a);
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)w);
            WriteBigEndian(header, 4, (uint)h);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
            WriteBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
            s.Write(chunk, 0, chunk.Length);
        }

        static uint[] crcTable;

        static uint Crc32(byte[] data, int offset, int count)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right,
    }

    public sealed class Font : Object
    {
        internal Font(string name)
        {
            this.name = name;
            material = new Material(name);
        }

        public Material material { get; set; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public int fontSize { get; set; }
        public Font font { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        // This frame's labels (cleared before each OnGUI phase), for the player to show.
        public static List<string> Labels = new List<string>();

        /// <summary>
        /// Unlike Unity, this stub draws nothing, and `position` and `style` are ignored. Only the
        /// text is queued, and null is stored as an empty string.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text ?? "");
    }
}
