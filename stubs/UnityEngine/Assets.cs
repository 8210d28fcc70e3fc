// Stand-in for the Unity engine: textures, materials, shaders, meshes, sprites, text assets, asset bundles and Resources (blank placeholders; nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public float mipMapBias { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }
        Texture2D() : this(0, 0) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
        }
        /// <summary>
        /// Accepts any non-empty bytes without decoding them and keeps the old size; Unity decodes
        /// PNG or JPG, resizes the texture, and returns false on bad data.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        /// <summary>
        /// Always an empty array; Unity returns the PNG-encoded pixels.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
    }

    // No camera on this device.
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new WebCamDevice[0];
    }

    public struct WebCamDevice { }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Shader : Object
    {
        /// <summary>
        /// Never null, even for a name no shader has; Unity returns null then.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        Material() { }
        public Material(string contents) { shader = new Shader { name = contents }; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = -1;
        public void SetTexture(string name, Texture value) => m_props[name] = value;
        public bool SetPass(int pass) => true;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void Optimize() { }
        public void MarkDynamic() { }
        public void CombineMeshes(CombineInstance[] combine)
        {
            var vs = new System.Collections.Generic.List<Vector3>(); var uvs = new System.Collections.Generic.List<Vector2>(); var tris = new System.Collections.Generic.List<int>(); var cols = new System.Collections.Generic.List<Color>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int start = vs.Count;
                vs.AddRange(c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v)));
                uvs.AddRange(c.mesh.uv);
                tris.AddRange(c.mesh.triangles.Select(i => i + start));
                cols.AddRange(c.mesh.colors.Length == c.mesh.vertices.Length ? c.mesh.colors : Enumerable.Repeat(Color.white, c.mesh.vertices.Length));
            }
            vertices = vs.ToArray(); uv = uvs.ToArray(); triangles = tris.ToArray(); colors = cols.ToArray();
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot);
    }

    public enum SpriteMeshType { FullRect }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class AssetBundle : Object
    {
        readonly string m_name;
        public AssetBundle() { }
        internal AssetBundle(string name) { m_name = name; }
        /// <summary>
        /// Gives a bundle whatever the bytes; Unity returns null when they are not a valid bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) => new AssetBundle("");
        public Object mainAsset => Resources.Blank(typeof(Object), m_name);
        public Object Load(string name) => Resources.Blank(typeof(Object), name);
        public Object Load(string name, Type type) => Resources.Blank(type, name);
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class Resources
    {
        // No art ships with the program: a typed load gives a blank placeholder of its type (a prefab is a placeholder object,
        // Placeholders.cs). An untyped load takes its type from the blank asset shipped under <program folder>/Resources
        // (path + .prefab: a prefab; .png: a texture; .bytes/.txt/.json: a text asset, whose text is read), else it is missing.
        internal static Object Blank(Type type, string path)
        {
            string n = path.Split('/').Last();
            if (type == typeof(Object))
            {
                string file = new[] { ".prefab", ".png", ".bytes", ".txt", ".json" }.Select(ext => System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ext)).FirstOrDefault(System.IO.File.Exists);
                if (file == null) return null;
                type = file.EndsWith(".prefab") ? typeof(GameObject) : file.EndsWith(".png") ? typeof(Texture2D) : typeof(TextAsset);
            }
            if (type == typeof(TextAsset))
                foreach (string file in new[] { ".bytes", ".txt", ".json" }.Select(ext => System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ext)))
                    if (System.IO.File.Exists(file)) return new TextAsset(System.IO.File.ReadAllText(file)) { name = n };
            if (type == typeof(GameObject)) return new GameObject(n, false) { m_placeholder = true };
            if (typeof(Component).IsAssignableFrom(type)) return Placeholders.Add(new GameObject(n, false) { m_placeholder = true }, type);
            if (type.IsAbstract && type != typeof(Texture)) return null;
            var o = type == typeof(Texture) ? new Texture2D(0, 0) : (Object)Activator.CreateInstance(type, true);
            o.name = n;
            return o;
        }
        public static Object Load(string path) => Blank(typeof(Object), path);
        public static T Load<T>(string path) where T : Object => (T)Blank(typeof(T), path);
        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.AllObjects(type, true);
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
