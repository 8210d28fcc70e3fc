using UnityEngine;
using System.Collections.Generic;

namespace live2d{
    /// <summary>
    /// Consecutive parts that share texture, culling, color type, color group and clipping; they
    /// are merged into one mesh and drawn with one call.
    /// </summary>
    class DrawBatch {
        internal List<DrawCommand> commands = new List<DrawCommand>();
        /// <summary>
        /// Two meshes so a PS4 frame can fill one while the other, submitted the frame before, is
        /// still in use; other platforms use only the first.
        /// </summary>
        internal Mesh[] meshes = new Mesh[] { new Mesh(), new Mesh() };
        internal int textureNo;
        internal int colorGroupNo;
        internal int colorType;
        internal bool culling;
        internal int clippingProcess;

        internal DrawBatch() {
            foreach (Mesh mesh in meshes) {
                mesh.MarkDynamic();
            }
        }

        /// <summary>
        /// True when a part with this state can join the batch.
        /// </summary>
        internal bool check(int textureNo, bool culling, int colorType, int colorGroupNo, int clippingProcess) {
            return this.textureNo == textureNo && this.culling == culling && this.colorType == colorType
                && this.colorGroupNo == colorGroupNo && this.clippingProcess == clippingProcess;
        }

        /// <summary>
        /// The queued parts' meshes, in draw order, for CombineMeshes.
        /// </summary>
        internal CombineInstance[] createCombines() {
            CombineInstance[] combines = new CombineInstance[commands.Count];
            for (int i = 0; i < combines.Length; i++) {
                combines[i] = commands[i].combine;
            }
            return combines;
        }
    }
}
