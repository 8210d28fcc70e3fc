/*
 * Draws each batch immediately with Graphics.DrawMeshNow, using one of two shader materials per
 * batch. The constructor builds a main material and a convert (color-list) material from shaders
 * chosen by Unity version prefix and runtime platform. DrawBatches then walks the batches that the
 * base class's drawTexture calls filled, binds their textures, sets a shader pass and draws the
 * combined mesh.
 */
using UnityEngine;
using System;

namespace live2d{
    class DirectMeshDrawer : MeshDrawerBase {

        /// <summary>
        /// Material for batches whose color group has no convert texture (shader mode 0). It stays
        /// null if building it throws, because that catch only logs.
        /// </summary>
        protected Material mainMaterial;
        /// <summary>
        /// Material for color-list batches (shader mode 1), which also sample _SubTex. It is set to
        /// null when its shader can't be built.
        /// </summary>
        protected Material convertMaterial;
        /// <summary>
        /// Holds whichever of the two materials the last drawn batch used, as a reference to
        /// mainMaterial or convertMaterial.
        /// </summary>
        private Material material;
        private Mesh mesh;

        public DirectMeshDrawer() : base() {

            // A "5.1" version prefix selects the _5_1 variants on PS4 and PSP2 and the _5 default
            // shader elsewhere. A "5.0" prefix selects the _5 variants. Any other version uses the
            // _4 variants.
            try{
                if (Application.unityVersion.StartsWith("5.1")) {
                    if (Application.platform == RuntimePlatform.PS4) {
                        mainMaterial = new Material(SHADER_PS4.live2DShader_5_1);
                    } else if (Application.platform == RuntimePlatform.PSP2) {
                        mainMaterial = new Material(SHADER_ANDROID.live2DShader_5_1);
                    } else {
                        mainMaterial = new Material(SHADER_DEFAULT.live2DShader_5);
                    }
                } else  if (Application.unityVersion.StartsWith("5.0")) {
                    if (Application.platform == RuntimePlatform.PS4) {
                        mainMaterial = new Material(SHADER_PS4.live2DShader_5);
                    } else if (Application.platform == RuntimePlatform.PSP2) {
                        mainMaterial = new Material(SHADER_ANDROID.live2DShader_5);
                    } else {
                        mainMaterial = new Material(SHADER_DEFAULT.live2DShader_5);
                    }
                } else {
                    if (Application.platform == RuntimePlatform.PS4) {
                        mainMaterial = new Material(SHADER_PS4.live2DShader_4);
                    } else if (Application.platform == RuntimePlatform.PSP2) {
                        mainMaterial = new Material(SHADER_ANDROID.live2DShader_4);
                    } else {
                        mainMaterial = new Material(SHADER_ANDROID.live2DShader_4);
                    }
                }
            } catch (Exception e) {
                UtDebug.print("Live2D Shader is not found.");
            }


            // The convert material follows the same version and platform table as the main
            // material, but a failure leaves it null without logging.
            try {
                if (Application.unityVersion.StartsWith("5.1")) {
                    if (Application.platform == RuntimePlatform.PS4) {
                        convertMaterial = new Material(SHADER_PS4.live2DConvertShader_5_1);
                    } else if (Application.platform == RuntimePlatform.PSP2) {
                        convertMaterial = new Material(SHADER_ANDROID.live2DConvertShader_5_1);
                    } else {
                        convertMaterial = new Material(SHADER_DEFAULT.live2DConvertShader_5);
                    }
                } else if (Application.unityVersion.StartsWith("5.0")) {
                    if (Application.platform == RuntimePlatform.PS4) {
                        convertMaterial = new Material(SHADER_PS4.live2DConvertShader_5);
                    } else if (Application.platform == RuntimePlatform.PSP2) {
                        convertMaterial = new Material(SHADER_ANDROID.live2DConvertShader_5);
                    } else {
                        convertMaterial = new Material(SHADER_DEFAULT.live2DConvertShader_5);
                    }
                } else {
                    if (Application.platform == RuntimePlatform.PS4) {
                        convertMaterial = new Material(SHADER_PS4.live2DConvertShader_4);
                    } else if (Application.platform == RuntimePlatform.PSP2) {
                        convertMaterial = new Material(SHADER_ANDROID.live2DConvertShader_4);
                    } else {
                        convertMaterial = new Material(SHADER_ANDROID.live2DConvertShader_4);
                    }
                }
            } catch (Exception e) {
                convertMaterial = null;
            }
        }

        /// <summary>
        /// Destroys both shaders and materials, then the last used material and mesh, and only then
        /// lets the base release batch meshes and draw commands.
        /// </summary>
        internal override void ReleaseResources() {
            if (mainMaterial != null) {
                GameObject.DestroyImmediate(mainMaterial.shader);
                GameObject.DestroyImmediate(mainMaterial);
            }
            if (convertMaterial != null) {
                GameObject.DestroyImmediate(convertMaterial.shader);
                GameObject.DestroyImmediate(convertMaterial);
            }
            if (material != null) {
                GameObject.DestroyImmediate(material);
            }
            if (mesh != null) {
                GameObject.DestroyImmediate(mesh);
            }
            base.ReleaseResources();
        }

        public override void setupDraw() {
            base.setupDraw();
            // Anisotropy is applied only when it is positive and a texture is already bound, so a
            // value of 0 leaves the texture's own level.
            if (0 < anisotropy && mainMaterial.mainTexture != null) {
                mainMaterial.mainTexture.anisoLevel = anisotropy;
            }
        }

        /// <summary>
        /// Every vertex gets z = 0, so depth is never used to separate meshes here.
        /// </summary>
        protected override void AdjustVertexDepth(Vector3[] vertices) {
            for (int i = 0; i < vertices.Length; i++) {
                vertices[i].z = 0;
            }
        }

        public override void DrawBatches() {
            for (int i = 0, len = batches.Count; i < len; i++) {
                DrawBatch batch = batches[i];

                if (batch.commands.Count == 0) continue;

                int textureNo = batch.textureNo;
                // A batch whose texture number is past the end of the texture list is not drawn.
                if (textures.Count > textureNo) {
                    Texture2D texture = textures[textureNo];

                    // Mode 0 binds only _MainTex on the main material. Mode 1 also binds the color
                    // group's convert texture as _SubTex.
                    int baseShaderMode = getBaseShaderMode(batch);

                    if (baseShaderMode == 0) {
                        material = mainMaterial;
                        material.SetTexture("_MainTex", texture);
                    } else if (baseShaderMode == 1) {
                        material = convertMaterial;
                        material.SetTexture("_MainTex", texture);
                        material.SetTexture("_SubTex", convertTextures[batch.colorGroupNo]);
                    }


                    // The pass index comes from shader mode, color type, culling and clipping
                    // state. SetPass must run before DrawMeshNow, which draws with the currently
                    // set pass.
                    int shaderPass = SHADER_DEFAULT.getMode(baseShaderMode, batch.colorType, batch.culling, batch.clippingProcess);

                    material.SetPass(shaderPass);
                    
                    // On PS4 a batch's two meshes alternate by frame parity: frame 7 uses
                    // meshes[1] and frame 8 uses meshes[0], so consecutive frames rebuild
                    // different meshes.
                    if (isPS4) {
                        mesh = batch.meshes[Time.frameCount % 2];
                    } else {
                        mesh = batch.meshes[0];
                    }

                    // Rebuilds the batch mesh from the commands' combine instances, then draws it
                    // at once with the matrix copied in setupDraw.
                    mesh.CombineMeshes(batch.createCombines());
                    Graphics.DrawMeshNow(mesh, unityMatrix);
                }
            }
        }
    }
}
