/*
 * Submits each batch with Graphics.DrawMesh on a settable Unity layer. It uses one material per
 * texture number, created on first use. Meshes are separated by depth: each AdjustVertexDepth call
 * in a frame places its mesh 0.01 further along z than the one before.
 */
using UnityEngine;
using System.Collections.Generic;

namespace live2d{
    class LayeredMeshDrawer : MeshDrawerBase {

        private const float DELTA_Z = 0.01f;
        private int layer;

        protected Dictionary<int, Material> materials = new Dictionary<int, Material>();
        /// <summary>
        /// Depth for the next mesh. It is reset to 0 in setupDraw and raised by DELTA_Z after each
        /// mesh, so the third mesh of a frame gets z = 0.02.
        /// </summary>
        private float depthTest;

        public LayeredMeshDrawer() : base() {
        }

        internal override void ReleaseResources() {
            if (materials != null) {
                foreach (Material material in materials.Values) {
                    MonoBehaviour.DestroyImmediate(material);
                }
            }
            base.ReleaseResources();
        }

        public override void setupDraw() {
            base.setupDraw();

            depthTest = 0;
        }

        protected override void AdjustVertexDepth(Vector3[] vertices) {
            for (int i = 0; i < vertices.Length; ++i) {
                vertices[i].z = depthTest;
            }
            depthTest += DELTA_Z;
        }

        public override void DrawBatches() {

            for (int i = 0, len = batches.Count; i < len; i++) {
                DrawBatch batch = batches[i];

                if (batch.commands.Count == 0) continue;

                int textureNo = batch.textureNo;
                if (textures.Count > textureNo) {
                    Texture2D texture = textures[textureNo];

                    // A material is built once per texture number, with the texture assigned at
                    // creation, and is kept until ReleaseResources.
                    if (!materials.ContainsKey(textureNo)) {
                        Material material = new Material(SHADER_DEFAULT.shaderDafault_old);
                        material.mainTexture = texture;
                        materials.Add(textureNo, material);
                    }


                    Material mat = materials[textureNo];

                        Mesh mesh;
                        if (isPS4) {
                            mesh = batch.meshes[Time.frameCount % 2];
                        } else {
                            mesh = batch.meshes[0];
                        }
                    mesh.CombineMeshes(batch.createCombines());
                    // DrawMesh submits the mesh for rendering on the given layer later in the
                    // frame instead of drawing it immediately.
                    Graphics.DrawMesh(mesh, unityMatrix, mat, layer);
                }
            }
        }

        public void SetLayer(int num) {
            layer = num;
        }

    }
}
