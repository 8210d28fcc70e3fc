/*
 * Turns a frame's drawTexture calls into Unity meshes grouped for drawing. Each draw data ID keeps
 * one cached command whose mesh is built on first use and updated in place afterwards. Consecutive
 * commands with matching texture and state share a batch, which subclasses render in DrawBatches.
 * Each frame the order is setupDraw, then setCurrentDDID before each drawTexture, then
 * DrawBatches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace live2d{
    abstract class MeshDrawerBase : DrawParam {
        internal const int SHADER_TYPE_NORMAL = 0;
        internal const int SHADER_TYPE_COLOR_LIST = 1;
        internal const int MAX_TEXTURE = 9999;

        /// <summary>
        /// Holds one command per draw data ID string, kept across frames so its mesh persists.
        /// </summary>
        protected Dictionary<string, DrawCommand> commandsCache = new Dictionary<string, DrawCommand>();
        protected List<DrawBatch> batches = new List<DrawBatch>();
        protected DrawDataID currentDDID;
        /// <summary>
        /// Index of the batch that receives the next command. It never exceeds batches.Count, so a
        /// single Add always makes it valid.
        /// </summary>
        protected int batchIndex = 0;
        protected List<Texture2D> textures = new List<Texture2D>();
        protected Dictionary<int, bool> reserveTextureNo = new Dictionary<int, bool>();
        protected Dictionary<int, Texture2D> convertTextures = new Dictionary<int, Texture2D>();
        /// <summary>
        /// A copy of matrix taken in setupDraw, so SetMatrix takes effect from the next setupDraw.
        /// </summary>
        protected Matrix4x4 unityMatrix = new Matrix4x4();
        protected bool isPS4;

        protected abstract void AdjustVertexDepth(Vector3[] vertices);

        public abstract void DrawBatches();

        public MeshDrawerBase() {
            isPS4 = Application.platform == RuntimePlatform.PS4;
        }

        protected bool CanDraw(int textureNo, int vertexCount_, ushort[] indexArray, float[] vertexArray, float[] uvArray, float opacity, int colorType) {
            // Nearly transparent draws are dropped unless clipping is active; for example, opacity
            // 0.005 with clippingProcess 0 is skipped. A texture slot that exists but holds null
            // still passes.
            if (opacity < 0.01 && clippingProcess == 0) {
                return false;
            }
            if (textures.Count <= textureNo) {
                return false;
            }

            return true;
        }


        public void SetTexture(int no, Texture2D backBuffer) {
            // Grows the list with null slots up to the index. For example, with 2 entries and no =
            // 4, slots 2 to 4 are added before slot 4 is set.
            if (textures.Count < no + 1) {
                for (int i = textures.Count; i < no + 1; i++) {
                    textures.Add(null);
                }
            }
            textures[no] = backBuffer;

            createTextureInfo(no);
        }

        public void SetMatrix(Matrix4x4 m) {
            // Copies the 16 elements in Matrix4x4 index order, which is column-major.
            for (int i = 0; i < 16; i++) {
                matrix[i] = m[i];
            }
        }

        public override void setupDraw() {
            // Only the command lists are cleared; the batch objects and their meshes stay for
            // reuse.
            for (int i = 0, len = batches.Count; i < len; ++i) {
                DrawBatch batch = batches[i];
                batch.commands.Clear();
            }

            drawStep = 0;
            batchIndex = 0;
            // currentDDID is null until setCurrentDDID runs, and drawTexture calls ToString on it,
            // so setCurrentDDID must come before each draw.
            currentDDID = null;

            for (int i = 0; i < 16; i++) {
                unityMatrix[i] = matrix[i];
            }
        }

        public override void setCurrentDDID(DrawDataID id) {
            currentDDID = id;
        }
        public override void releaseModelTextureNo(int no) {
            ClearTexture(no);
            // The texture list keeps its length. Only the slot becomes null, and an existing
            // reservation is marked free.
            if (reserveTextureNo.ContainsKey(no)) {
                reserveTextureNo[no] = false;
            }
        }

        internal void ClearTexture(int no) {
            if (textures.Count > no) {
                textures[no] = null;
            }
        }

        /// <summary>
        /// Resourceを開放する
        /// </summary>
        internal virtual void ReleaseResources() {
            // Destroys every mesh of every batch and releases each cached command. Subclasses
            // destroy their materials first and call this last.
            if (batches != null) {
                foreach (DrawBatch batch in batches) {
                    foreach (Mesh mesh in batch.meshes) {
                        MonoBehaviour.DestroyImmediate(mesh);
                    }
                }
            }
            if (commandsCache != null) {
                foreach (DrawCommand command in commandsCache.Values) {
                    command.release();
                }
            }
        }

        protected DrawBatch GetBatch(int textureNo, int colorType) {
            DrawBatch batch;
            // If the batch at batchIndex exists but check rejects the current state, the index
            // moves on and a batch is created when needed. The chosen batch is then stamped with
            // the current state. A batch passed over with no commands is skipped by DrawBatches.
            if (batches.Count <= batchIndex) {
                batch = new DrawBatch();
                batches.Add(batch);
            } else {
                batch = batches[batchIndex];
                if (!batch.check(textureNo, culling, colorType, colorGroupNo, clippingProcess)) {
                    batchIndex++;
                    if (batches.Count <= batchIndex) {
                        batch = new DrawBatch();
                        batches.Add(batch);
                    }
                }
            }

            DrawBatch batch2 = batches[batchIndex];
            batch2.textureNo = textureNo;
            batch2.colorGroupNo = colorGroupNo;
            batch2.colorType = colorType;
            batch2.culling = culling;
            batch2.clippingProcess = clippingProcess;

            return batch2;
        }

        /// <summary>
        /// A batch whose color group has a registered convert texture uses the color-list shader.
        /// </summary>
        protected int getBaseShaderMode(DrawBatch batch) {
            return convertTextures.ContainsKey(batch.colorGroupNo) ? SHADER_TYPE_COLOR_LIST : SHADER_TYPE_NORMAL;
        }

        protected DrawCommand GetCommand(String ddid) {

            DrawCommand command;

            if (commandsCache.ContainsKey(ddid) == false) {
                command = new DrawCommand();
                commandsCache.Add(ddid, command);
            } else {
                command = commandsCache[ddid];
            }
            return command;
        }

        public override void drawTexture(int textureNo, int vertexCount_, ushort[] indexArray, float[] vertexArray, float[] uvArray, float opacity, int colorType) {
            if (!CanDraw(textureNo, vertexCount_, indexArray, vertexArray, uvArray, opacity, colorType)) {
                return;
            }

            String ddid = currentDDID.ToString();

            Color baseColor = new Color(baseRed, baseGreen, baseBlue, baseAlpha);

            DrawCommand command = GetCommand(ddid);

            // A new command gets its mesh from CreateMesh, colored by base color and opacity only.
            // Later calls go through stepForBatch, which rewrites positions and colors in place
            // and tints colors by the texture's info.
            if (command.combine.mesh == null) {
                command.create(CreateMesh(vertexArray, uvArray, indexArray, opacity, baseColor));
            } else {
                stepForBatch(command, vertexArray, uvArray, indexArray, opacity, baseColor, texturesInfo[textureNo]);
            }

            DrawBatch batch = GetBatch(textureNo, colorType); 
            batch.commands.Add(command);

            drawStep++;
        }

        private void stepForBatch(DrawCommand command, float[] vertexArray, float[] uvArray, ushort[] indexArray, float opacity, Color baseColor, TextureInfo textureInfo) {
            // The vertex count comes from the cached vertices, so vertexArray must hold
            // interleaved x, y pairs for at least that many vertices.
            Mesh mesh = command.combine.mesh;
            Color meshColor = command.color;

            {
                Vector3[] vertices = command.vertices;
                int len = vertices.Length;

                for (int i = 0; i < len; ++i) {
                    vertices[i].x = vertexArray[i * 2];
                    vertices[i].y = vertexArray[i * 2 + 1];
                }
                AdjustVertexDepth(vertices);
                mesh.vertices = vertices;
            }



            // Colors are rewritten only when the texture color flag is set or the stored color
            // differs. For example, baseAlpha 1 and opacity 0.5 give alpha 0.5, and each RGB
            // channel is the base value times the texture tint.
            if (isTextureColorDirty || (meshColor.a != baseAlpha * opacity || meshColor.r != baseRed || meshColor.g != baseGreen || meshColor.b != baseBlue)) {
                Color[] colors = command.colors;
                int len = colors.Length;

                float tr = textureInfo.r;
                float tg = textureInfo.g;
                float tb = textureInfo.b;

                meshColor.a = baseAlpha * opacity;
                meshColor.r = baseRed * tr;
                meshColor.g = baseGreen * tg;
                meshColor.b = baseBlue * tb;

                for (int i = 0; i < len; ++i) {
                    colors[i] = meshColor;
                }

                mesh.colors = colors;
                command.color = meshColor;
                isTextureColorDirty = false;
            }
        }

        public Mesh CreateMesh(float[] vertexArray, float[] uvArray, ushort[] indexArray, float opacity, Color baseColor) {
            Mesh mesh = new Mesh();
            // MarkDynamic prepares the mesh for the in-place updates that stepForBatch makes on
            // later draws.
            mesh.MarkDynamic();
            mesh.Optimize();

            Vector3[] vertices = new Vector3[vertexArray.Length / 2];

            for (int i = 0; i < vertices.Length; ++i) {
                vertices[i].x = vertexArray[i * 2];
                vertices[i].y = vertexArray[i * 2 + 1];
            }
            AdjustVertexDepth(vertices);

            Vector2[] uvs = new Vector2[vertexArray.Length / 2];
            for (int i = 0; i < uvs.Length; ++i) {
                uvs[i].x = uvArray[i * 2];
                // V is flipped, so 0.25 becomes 0.75.
                uvs[i].y = 1 - uvArray[i * 2 + 1];
            }



            int[] triangles = new int[indexArray.Length];

            for (int i = 0; i < indexArray.Length; ++i) {
                triangles[i] = indexArray[i];
            }

            Color meshColor = new Color(baseColor.r, baseColor.g, baseColor.b, baseColor.a * opacity);

            Color[] colors = new Color[vertexArray.Length / 2];
            for (int i = 0; i < colors.Length; ++i) {
                colors[i] = meshColor;
            }

            // Vertices are assigned before triangles because Unity rejects triangle indices beyond
            // the current vertex count.
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uvs;
            mesh.colors = colors;

            return mesh;
        }
    }
}
