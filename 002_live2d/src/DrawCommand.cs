using UnityEngine;

namespace live2d{
    /// <summary>
    /// One part's cached mesh, keyed by its draw-data ID: built on the part's first draw and then
    /// refreshed in place, so the vertex and color buffers are reused every frame.
    /// </summary>
    class DrawCommand {
        internal CombineInstance combine = new CombineInstance();
        internal Color color;
        internal Vector3[] vertices;
        internal Color[] colors;

        /// <summary>
        /// Takes over a mesh made by CreateMesh; its vertices and colors become the buffers that
        /// stepForBatch rewrites, and the first vertex color is the color the mesh starts with.
        /// </summary>
        internal void create(Mesh mesh) {
            combine.mesh = mesh;
            combine.transform = Matrix4x4.identity;
            vertices = mesh.vertices;
            colors = mesh.colors;
            color = colors.Length > 0 ? colors[0] : Color.white;
        }

        internal void release() {
            if (combine.mesh != null) {
                Object.DestroyImmediate(combine.mesh);
                combine.mesh = null;
            }
        }
    }
}
