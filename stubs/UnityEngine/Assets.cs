// Stand-in for the Unity engine (a host, not rebuilt): assets. A renderer is not rebuilt, so textures, sprites,
// materials and fonts only keep what the scripts read; an audio clip is only its length.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Here SetPixel keeps nothing and Apply does nothing, unlike Unity, where written pixels
        /// are stored in the texture.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pivot and pixelsPerUnit are dropped here, while Unity's sprite keeps them.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }
}
