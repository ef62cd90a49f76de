// Stand-in for Unity's assets: text assets hold their text; textures, sounds, materials and fonts are blank placeholders.
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("", new byte[0])
        {
        }

        public TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        /// <summary>Used where a scene hands a component text the scene file would hold.</summary>
        public TextAsset(string name, string text) : this(name, Encoding.UTF8.GetBytes(text))
        {
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Out of range gives clear here; Unity clamps or repeats the coordinates by the wrap
            // mode.
            if (x < 0 || y < 0 || x >= width || y >= height) return Color.clear;
            return pixels[y * width + x];
        }

        /// <summary>Nothing is rendered here, so the screen reads back as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        public void Apply()
        {
        }
    }

    public partial class AudioClip : Object
    {
        /// <summary>
        /// Always zero here; in Unity it is the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    public partial class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();

        /// <summary>Sets a named colour of the shader; "_Color" is the main colour.</summary>
        public void SetColor(string propertyName, Color value)
        {
            if (propertyName == "_Color") color = value;
            else colors[propertyName] = value;
        }
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader here; Unity gives null for a shader it cannot find.
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public partial class Font : Object
    {
    }
}
