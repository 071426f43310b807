// Stand-in for the Unity engine: textures, sprites, materials, shaders, meshes, fonts and clips. They hold their values
// (texture pixels are kept and encode to real PNG/JPG bytes); nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum SpritePackingMode { Tight, Rectangle }
    public enum SpritePackingRotation { None = 0, Any = 15 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width { get => m_Width; set => m_Width = value; }
        public int height { get => m_Height; set => m_Height = value; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width; m_Height = height; this.format = format;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }
        public int GetNativeTextureID() => GetInstanceID();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode says,
        /// while Unity wraps them when the texture's wrap mode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color32[width * height]; return true; }

        // Reads from the active render target; nothing is rendered here, so the pixels read are clear black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 1f));
        }

        public byte[] EncodeToPNG() => Encode(System.Drawing.Imaging.ImageFormat.Png);
        public byte[] EncodeToJPG() => Encode(System.Drawing.Imaging.ImageFormat.Jpeg);

        byte[] Encode(System.Drawing.Imaging.ImageFormat fmt)
        {
            using (var bmp = new System.Drawing.Bitmap(Math.Max(1, m_Width), Math.Max(1, m_Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            using (var ms = new MemoryStream())
            {
                // The texture's first row is the bottom one; the bitmap's is the top one.
                for (int y = 0; y < m_Height; y++)
                    for (int x = 0; x < m_Width; x++)
                    {
                        var c = m_Pixels[y * m_Width + x];
                        bmp.SetPixel(x, m_Height - 1 - y, System.Drawing.Color.FromArgb(c.a, c.r, c.g, c.b));
                    }
                bmp.Save(ms, fmt);
                return ms.ToArray();
            }
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                using (var ms = new MemoryStream(data))
                using (var bmp = new System.Drawing.Bitmap(ms))
                {
                    m_Width = bmp.Width; m_Height = bmp.Height;
                    m_Pixels = new Color32[m_Width * m_Height];
                    for (int y = 0; y < m_Height; y++)
                        for (int x = 0; x < m_Width; x++)
                        {
                            var c = bmp.GetPixel(x, m_Height - 1 - y);
                            m_Pixels[y * m_Width + x] = new Color32(c.R, c.G, c.B, c.A);
                        }
                    return true;
                }
            }
            catch (ArgumentException) { return false; }
            catch (ExternalException) { return false; }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Each call here makes a new texture, and ReleaseTemporary destroys it, while Unity keeps
        /// released temporaries in a pool and can hand back an earlier one of the same size.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) => DestroyNow(temp);
        public void Release() { }
    }

    public class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public bool packed => false;
        public SpritePackingMode packingMode => SpritePackingMode.Rectangle;
        public SpritePackingRotation packingRotation => SpritePackingRotation.None;
        public Vector2[] uv
        {
            get
            {
                float w = texture == null || texture.width == 0 ? 1f : texture.width, h = texture == null || texture.height == 0 ? 1f : texture.height;
                return new[] { new Vector2(rect.xMin / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMin / h), new Vector2(rect.xMin / w, rect.yMin / h) };
            }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public class Shader : Object
    {
        Shader() { }
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public static void SetGlobalFloat(string name, float value) { }
        /// <summary>
        /// Any name gives a new Shader here, even a name no shader has, while Unity returns null
        /// when the shader is not found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; renderQueue = source.renderQueue; name = source.name; }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        /// <summary>
        /// This is true here only for properties set on this material or copied into it. In Unity
        /// the answer comes from the shader, so a fresh material already has its shader's
        /// properties.
        /// </summary>
        public bool HasProperty(string name) => m_Props.ContainsKey(name);
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => m_Props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => m_Props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => m_Props.TryGetValue(name, out var v) ? v as Texture : null;
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat.m_Props) m_Props[kv.Key] = kv.Value; }
    }

    public class Mesh : Object
    {
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        /// <summary>
        /// colors and colors32 are separate arrays here, so setting one leaves the other as it was.
        /// In Unity both read and write the same vertex colours.
        /// </summary>
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public struct CharacterInfo
    {
        public int index;
        public Rect uv;
        public Rect vert;
        public float width;
        public int size;
        public FontStyle style;
        public bool flipped;
    }

    // A font with no glyphs: character lookups find nothing.
    public class Font : Object
    {
        Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize { get; set; }
        public bool dynamic => true;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { info = default(CharacterInfo); return false; }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style) => GetCharacterInfo(ch, out info);
    }

    public class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; set; }
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        // Sampling poses nothing on the object (a clip's curves act only as an Animation plays it).
        public void SampleAnimation(GameObject go, float time) { }

        internal AnimationEvent[] m_Events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) => m_Events = m_Events.Concat(new[] { evt }).OrderBy(e => e.time).ToArray();

        // The clip's curves on the active state (GameObject "m_IsActive") of objects under the animation's object, by their
        // path there; a curve set again for the same path replaces the old. The stand-in animates no other property.
        internal readonly Dictionary<string, Keyframe[]> m_ActiveCurves = new Dictionary<string, Keyframe[]>();
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (type == typeof(GameObject) && propertyName == "m_IsActive") m_ActiveCurves[relativePath] = curve.keys.OrderBy(k => k.time).ToArray();
        }
    }

    // A clip's event: when the clip, played by an Animation, reaches its time, the message functionName goes to the
    // components of the animation's object.
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }
}
