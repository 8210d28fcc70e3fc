// Stand-in for the Live2D SDK: the draw-parameter base its mesh drawers derive from, the draw-data id, and the shader and debug helpers they use; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
    public class DrawDataID
    {
        private static readonly Dictionary<string, DrawDataID> ids = new Dictionary<string, DrawDataID>();
        private readonly string id;

        private DrawDataID(string id) { this.id = id; }

        public static DrawDataID getID(string id)
        {
            DrawDataID found;
            if (!ids.TryGetValue(id, out found)) ids[id] = found = new DrawDataID(id);
            return found;
        }

        public override string ToString() { return id; }
    }

    // State the model hands to a drawer before each part: tint, culling, clipping, matrix and per-texture colours.
    public abstract class DrawParam
    {
        public class TextureInfo
        {
            public float r = 1f, g = 1f, b = 1f;
        }

        protected float[] matrix = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        protected float baseRed = 1f, baseGreen = 1f, baseBlue = 1f, baseAlpha = 1f;
        protected bool culling;
        protected int anisotropy;
        protected int clippingProcess;
        protected int colorGroupNo;
        protected int drawStep;
        protected bool isTextureColorDirty;
        protected List<TextureInfo> texturesInfo = new List<TextureInfo>();

        public virtual void setupDraw() { }
        public virtual void setCurrentDDID(DrawDataID id) { }
        public virtual void releaseModelTextureNo(int no) { }
        public abstract void drawTexture(int textureNo, int vertexCount, ushort[] indexArray, float[] vertexArray, float[] uvArray, float opacity, int colorType);

        public void setBaseColor(float alpha, float red, float green, float blue)
        {
            baseAlpha = alpha;
            baseRed = red;
            baseGreen = green;
            baseBlue = blue;
        }

        public void setCulling(bool culling) { this.culling = culling; }
        public void setClippingProcess(int process) { clippingProcess = process; }
        public void setColorGroupNo(int no) { colorGroupNo = no; }

        // Makes sure slot no has texture info, padding the list up to it.
        protected TextureInfo createTextureInfo(int no)
        {
            while (texturesInfo.Count <= no) texturesInfo.Add(new TextureInfo());
            return texturesInfo[no];
        }
    }

    public static class UtDebug
    {
        public static void print(string message) { Debug.Log(message); }
    }

    // Shader sources by engine version; the stand-in keeps only their names.
    public static class SHADER_DEFAULT
    {
        public static readonly string live2DShader_5 = "Live2D/Default5";
        public static readonly string live2DConvertShader_5 = "Live2D/Convert5";
        public static readonly string shaderDafault_old = "Live2D/DefaultOld";

        // Pass of a material for a batch: three blend colour types per clipping process, each with and without culling.
        public static int getMode(int baseShaderMode, int colorType, bool culling, int clippingProcess)
        {
            return ((clippingProcess * 3) + colorType) * 2 + (culling ? 1 : 0);
        }
    }

    public static class SHADER_PS4
    {
        public static readonly string live2DShader_4 = "Live2D/PS4/Default4";
        public static readonly string live2DShader_5 = "Live2D/PS4/Default5";
        public static readonly string live2DShader_5_1 = "Live2D/PS4/Default5_1";
        public static readonly string live2DConvertShader_4 = "Live2D/PS4/Convert4";
        public static readonly string live2DConvertShader_5 = "Live2D/PS4/Convert5";
        public static readonly string live2DConvertShader_5_1 = "Live2D/PS4/Convert5_1";
    }

    public static class SHADER_ANDROID
    {
        public static readonly string live2DShader_4 = "Live2D/Android/Default4";
        public static readonly string live2DShader_5 = "Live2D/Android/Default5";
        public static readonly string live2DShader_5_1 = "Live2D/Android/Default5_1";
        public static readonly string live2DConvertShader_4 = "Live2D/Android/Convert4";
        public static readonly string live2DConvertShader_5 = "Live2D/Android/Convert5";
        public static readonly string live2DConvertShader_5_1 = "Live2D/Android/Convert5_1";
    }
}
