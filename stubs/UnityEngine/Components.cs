// Stand-in for the Unity engine: cameras, renderers, mesh filters, colliders, particles (placeholders keeping their fields; nothing is drawn).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // In an unwritten scene that has none, the main camera is a blank one (Placeholders.cs).
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"))
            ?? (Application.loadedLevelName.Length > 0 && GameObject.Find("Main Camera") is GameObject go && go.m_placeholder ? Tagged(go) : null);
        static Camera Tagged(GameObject go) { go.tag = "MainCamera"; return go.GetComponent<Camera>(); }
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float depth { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int eventMask { get; set; } = -1;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        /// <summary>
        /// These return the point unchanged; Unity projects it through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToViewportPoint(Vector3 p) => p;
        public Vector3 ViewportToWorldPoint(Vector3 p) => p;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material m_material;
        // A renderer of an unwritten scene has a blank material (Placeholders.cs).
        public Material material { get => m_material ??= gameObject.m_placeholder ? new Material("") : null; set => m_material = value; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        Sprite m_sprite;
        // A sprite renderer of an unwritten scene shows a blank sprite (Placeholders.cs).
        public Sprite sprite { get => m_sprite ??= gameObject.m_placeholder ? Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero) : null; set => m_sprite = value; }
        public Color color { get; set; } = Color.white;
    }
    public class LineRenderer : Renderer
    {
        readonly System.Collections.Generic.Dictionary<int, Vector3> m_positions = new System.Collections.Generic.Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh, m_sharedMesh;
        // A mesh filter of an unwritten scene holds a blank unit quad (Placeholders.cs).
        public Mesh sharedMesh
        {
            get => m_sharedMesh ??= gameObject.m_placeholder ? new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
                uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) }, triangles = new[] { 0, 2, 1, 2, 3, 1 } } : null;
            set => m_sharedMesh = value;
        }
        public Mesh mesh { get => m_mesh ??= sharedMesh ?? (sharedMesh = new Mesh()); set => m_mesh = sharedMesh = value; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Colliders without an override never contain a point here; in Unity each shape tests it.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
        public override bool OverlapPoint(Vector2 point)
        {
            var p = transform.InverseTransformPoint(point);
            return isActiveAndEnabled && System.Math.Abs(p.x - offset.x) <= size.x / 2f && System.Math.Abs(p.y - offset.y) <= size.y / 2f;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) => Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.OverlapPoint(point));
        /// <summary>
        /// Always a miss here; Unity casts against the scene's 2D colliders.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D();
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class ParticleSystem : Component
    {
        float m_start = -1f, m_paused = -1f;
        public bool loop { get; set; }
        public bool isPaused => m_paused >= 0f;
        public void Pause() { if (isPlaying) { m_paused = Time.time - m_start; m_start = -1f; } }
        public float duration { get; set; }
        public bool isPlaying => m_start >= 0f && (loop || Time.time - m_start < duration);
        public void Play() { m_start = Time.time - (isPaused ? m_paused : 0f); m_paused = -1f; }
        /// <summary>
        /// withChildren is ignored; Unity plays child systems too.
        /// </summary>
        public void Play(bool withChildren) => Play();
        public void Stop() { m_start = -1f; m_paused = -1f; }
        public void Clear() { }
    }

    public struct LayerMask
    {
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GUI", "Stage",
            "RhythmPanel00", "RhythmPanel01", "RhythmPanel02", "RhythmPanel03", "RhythmPanel04", "RhythmPanel05", "RhythmPanel06", "RhythmPanel07", "RhythmPanel08", "RhythmPanel99",
            "RhythmEffect00", "RhythmEffect01", "RhythmEffect02", "RhythmEffect03", "RhythmEffect04", "RhythmEffect05", "RhythmEffect06", "RhythmEffect07", "RhythmEffect08", "RhythmEffectSkill" };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(s_names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < s_names.Length ? s_names[layer] : "";
    }

    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }
}
