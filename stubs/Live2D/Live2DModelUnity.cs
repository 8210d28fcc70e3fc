// Stand-in for the Live2D SDK's model: loads from the model file's bytes and keeps its parameters and parts opacities; update does the bookkeeping, drawing does nothing.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
    public class Live2DModelUnity
    {
        public const float DefaultCanvasSize = 1024f;
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, float> parts = new Dictionary<string, float>();
        private Dictionary<string, float> saved = new Dictionary<string, float>();
        private readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();

        public byte[] ModelData { get; private set; }
        public int UpdateCount { get; private set; }
        public Matrix4x4 Matrix { get; private set; }
        public bool IsReleased { get; private set; }

        private Live2DModelUnity() { Matrix = Matrix4x4.identity; }

        /// <summary>A model from a .moc file's bytes; the stand-in cannot read the mesh, so its parameters and parts come into being as they are set.</summary>
        public static Live2DModelUnity loadModel(byte[] bytes)
        {
            return new Live2DModelUnity { ModelData = bytes ?? new byte[0] };
        }

        public float getCanvasWidth() { return DefaultCanvasSize; }
        public float getCanvasHeight() { return DefaultCanvasSize; }

        public void setTexture(int no, Texture2D texture) { textures[no] = texture; }
        public Texture2D getTexture(int no) { Texture2D t; return textures.TryGetValue(no, out t) ? t : null; }

        public float getParamFloat(string id) { float v; return parameters.TryGetValue(id, out v) ? v : 0f; }

        /// <summary>Moves the parameter toward <paramref name="value"/> by <paramref name="weight"/> (1 sets it).</summary>
        public void setParamFloat(string id, float value, float weight = 1f)
        {
            float now = getParamFloat(id);
            parameters[id] = now + (value - now) * weight;
        }

        public void addToParamFloat(string id, float value, float weight = 1f) { parameters[id] = getParamFloat(id) + value * weight; }

        public void multParamFloat(string id, float value, float weight = 1f) { parameters[id] = getParamFloat(id) * (1f + (value - 1f) * weight); }

        public float getPartsOpacity(string id) { float v; return parts.TryGetValue(id, out v) ? v : 1f; }
        public void setPartsOpacity(string id, float opacity) { parts[id] = Mathf.Clamp01(opacity); }

        /// <summary>Keeps the current parameters; loadParam goes back to them (motions are applied on top of the saved state each frame).</summary>
        public void saveParam() { saved = new Dictionary<string, float>(parameters); }

        public void loadParam()
        {
            parameters.Clear();
            foreach (var kv in saved) parameters[kv.Key] = kv.Value;
        }

        public void setMatrix(Matrix4x4 matrix) { Matrix = matrix; }
        public void update() { UpdateCount++; }
        public void draw() { }

        public void releaseModel()
        {
            IsReleased = true;
            textures.Clear();
        }
    }
}
