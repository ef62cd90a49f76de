// Stand-in for Unity's cameras, render textures, renderers, particle systems, quality settings and Color32.
// Nothing is drawn: a camera keeps its settings, a render leaves its target black, a texture keeps its pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>Width over height of what the camera renders into: its target texture, else the screen.</summary>
        public float aspect
        {
            get
            {
                if (setAspect > 0f) return setAspect;
                if (targetTexture != null && targetTexture.height > 0) return (float)targetTexture.width / targetTexture.height;
                return (float)Screen.width / Screen.height;
            }
            set { setAspect = value; }
        }

        /// <summary>Nothing is drawn here, so what a render leaves reads back black (see Texture2D.ReadPixels).</summary>
        public void Render()
        {
        }
    }

    public partial class RenderTexture : Texture
    {
        public int depth;

        /// <summary>The texture ReadPixels reads from; null for the screen.</summary>
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public partial class Texture2D
    {
        /// <summary>
        /// The format and mipmap arguments are ignored: every texture here keeps full Color32
        /// pixels and no mip levels, while Unity stores the pixels in the given format and builds
        /// mip levels when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>Fills the texture row by row from the bottom, as Unity does; the array must cover it.</summary>
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < width * height) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < width * height; i++) pixels[i] = colors[i];
        }

        /// <summary>An 8-bit RGBA PNG of the pixels; the top row of the image is the texture's last row.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
                raw.WriteTo(z);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            PutInt(header, 0, width);
            PutInt(header, 4, height);
            header[8] = 8;
            // Colour type 6 is 8-bit RGBA in the PNG format, so alpha is written for every
            // texture, including one made as RGB24, which Unity encodes without alpha.
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] len = new byte[4];
            PutInt(len, 0, body.Length);
            s.Write(len, 0, 4);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes, 0, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, body);
            byte[] crcBytes = new byte[4];
            PutInt(crcBytes, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(crcBytes, 0, 4);
        }

        static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }

    public partial struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }

        public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
    }

    public partial class Shader
    {
        public int maximumLOD = -1;
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }

    public partial class ParticleSystem : Component
    {
        public float startSize = 1f;
    }

    public static partial class RenderSettings
    {
        public static bool fog;
        public static float fogDensity = 0.01f;
        public static Color fogColor = Color.gray;
    }

    public static partial class QualitySettings
    {
        public static int masterTextureLimit;
        public static int antiAliasing;
        public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
    }

    public enum AnisotropicFiltering
    {
        Disable,
        Enable,
        ForceEnable
    }

    /// <summary>Editor drawing: a player draws no gizmos.</summary>
    public static partial class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
