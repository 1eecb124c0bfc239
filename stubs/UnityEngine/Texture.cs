// Stand-in for Unity's textures, sprites, materials and renderers: real pixels, nothing drawn.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        RGBAFloat = 20
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    // Pixels are kept row by row from the bottom left, at the precision of the format.
    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                pixels[y * width + x] = Stored(color);
            }
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = colors[i], p = pixels[i];
                if (c.r != p.r || c.g != p.g || c.b != p.b || c.a != p.a)
                {
                    pixels[i] = Stored(c);
                }
            }
        }

        public Color32[] GetPixels32() => Array.ConvertAll(pixels, c => (Color32)c);

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Stored(colors[i]);
            }
        }

        /// <summary>
        /// Does nothing here because the Set calls already store the pixels, while in Unity Apply
        /// uploads the changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        Color Stored(Color c)
        {
            if (format == TextureFormat.RGBAFloat)
            {
                return c;
            }
            return new Color(Step(c.r, 255), Step(c.g, 255), Step(c.b, 255), Step(c.a, 255));
        }

        static float Step(float v, int levels) => (float)Math.Round(Mathf.Clamp01(v) * levels) / levels;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is dropped, unlike Unity, whose Sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        Material shown;

        public Material material
        {
            // A renderer without a material gets a fresh white one here; Unity's getter returns an
            // instance copied from the shared material.
            get => shown ??= new Material();
            set => shown = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
