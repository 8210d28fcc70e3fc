// Stand-in for the Live2D SDK's model: loads from the model file's bytes and keeps its parameters; it draws through the DrawParam it is handed.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
    public class Live2DModelUnity
    {
        public const float DefaultCanvasSize = 1024f;
        private static readonly ushort[] QuadIndices = { 0, 1, 2, 2, 3, 0 };
        private static readonly float[] QuadUvs = { 0, 0, 1, 0, 1, 1, 0, 1 };
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private Dictionary<string, float> saved = new Dictionary<string, float>();
        private readonly SortedDictionary<int, Texture2D> textures = new SortedDictionary<int, Texture2D>();
        private DrawParam drawParam;

        private Live2DModelUnity() { }

        // The stand-in cannot read the .moc mesh: parameters come into being as they are set.
        public static Live2DModelUnity loadModel(byte[] bytes)
        {
            return new Live2DModelUnity();
        }

        public float getCanvasWidth() { return DefaultCanvasSize; }
        public float getCanvasHeight() { return DefaultCanvasSize; }

        public void setTexture(int no, Texture2D texture) { textures[no] = texture; }

        public float getParamFloat(string id) { float v; return parameters.TryGetValue(id, out v) ? v : 0f; }

        // Moves the parameter toward value by weight (1 sets it).
        public void setParamFloat(string id, float value, float weight = 1f)
        {
            float now = getParamFloat(id);
            parameters[id] = now + (value - now) * weight;
        }

        public void addToParamFloat(string id, float value, float weight = 1f) { parameters[id] = getParamFloat(id) + value * weight; }

        public void multParamFloat(string id, float value, float weight = 1f) { parameters[id] = getParamFloat(id) * (1f + (value - 1f) * weight); }

        public void setPartsOpacity(string id, float opacity) { }

        // Keeps the current parameters; loadParam goes back to them (motions are applied on top of the saved state each frame).
        public void saveParam() { saved = new Dictionary<string, float>(parameters); }

        public void loadParam()
        {
            parameters.Clear();
            foreach (var kv in saved) parameters[kv.Key] = kv.Value;
        }

        public void setDrawParam(DrawParam param) { drawParam = param; }

        public void update() { }

        // With no mesh read, each texture is one part: a quad over the whole canvas, in texture order.
        public void draw()
        {
            if (drawParam == null) return;
            drawParam.setupDraw();
            float w = getCanvasWidth(), h = getCanvasHeight();
            foreach (int no in textures.Keys)
            {
                drawParam.setCurrentDDID(DrawDataID.getID("D_TEXTURE_" + no));
                drawParam.drawTexture(no, 4, QuadIndices, new float[] { 0, 0, w, 0, w, h, 0, h }, QuadUvs, 1f, 0);
            }
        }

        public void releaseModel()
        {
            if (drawParam != null)
                foreach (int no in textures.Keys) drawParam.releaseModelTextureNo(no);
            textures.Clear();
        }
    }
}
