// Stand-in for the Live2D SDK's framework (live2d.framework): motion manager with priorities, model matrix with layout, eye blink, drag target and the standard parameter ids.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace live2d.framework
{
    public static class L2DStandardID
    {
        public const string PARAM_ANGLE_X = "PARAM_ANGLE_X";
        public const string PARAM_ANGLE_Y = "PARAM_ANGLE_Y";
        public const string PARAM_ANGLE_Z = "PARAM_ANGLE_Z";
        public const string PARAM_BODY_ANGLE_X = "PARAM_BODY_ANGLE_X";
        public const string PARAM_BODY_ANGLE_Y = "PARAM_BODY_ANGLE_Y";
        public const string PARAM_EYE_BALL_X = "PARAM_EYE_BALL_X";
        public const string PARAM_EYE_BALL_Y = "PARAM_EYE_BALL_Y";
        public const string PARAM_EYE_L_OPEN = "PARAM_EYE_L_OPEN";
        public const string PARAM_EYE_R_OPEN = "PARAM_EYE_R_OPEN";
        public const string PARAM_MOUTH_OPEN_Y = "PARAM_MOUTH_OPEN_Y";
        public const string PARAM_BREATH = "PARAM_BREATH";
        public const string PARAM_CHEEK = "PARAM_CHEEK";
    }

    // Plays one motion at a time; a start of higher or equal priority replaces the current one.
    public class L2DMotionManager
    {
        private AMotion current;
        private float startTime;
        private int currentPriority;

        private static float Now { get { return Time.time; } }

        /// <summary>
        /// A new start drops the old motion at once; the SDK's motion queue lets the old one fade
        /// out under the new.
        /// </summary>
        public int startMotionPrio(AMotion motion, int priority)
        {
            if (current != null && priority < currentPriority) return -1;
            current = motion;
            currentPriority = priority;
            startTime = Now;
            return 0;
        }

        public bool isFinished()
        {
            if (current == null) return true;
            long duration = current.getDurationMs();
            return duration >= 0 && (Now - startTime) * 1000f >= duration;
        }

        public void stopAllMotions() { current = null; currentPriority = 0; }

        // Applies the current motion; false when none is playing.
        public bool updateParam(live2d.Live2DModelUnity model)
        {
            if (current == null) return false;
            long t = (long)((Now - startTime) * 1000f);
            long duration = current.getDurationMs();
            if (duration >= 0 && t >= duration)
            {
                stopAllMotions();
                return false;
            }
            current.updateParamExe(model, t, current.FadeWeight(t, duration));
            return true;
        }
    }

    // The model's place on screen: a 4x4 matrix (column major) with scale and translation, sized from the canvas.
    public class L2DModelMatrix
    {
        private readonly float width, height;
        private readonly float[] tr = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        public L2DModelMatrix(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public void scale(float x, float y) { tr[0] = x; tr[5] = y; }
        public void setX(float x) { tr[12] = x; }
        public void setY(float y) { tr[13] = y; }
        public void centerX(float x) { tr[12] = x - width * tr[0] / 2f; }
        public void centerY(float y) { tr[13] = y - height * tr[5] / 2f; }
        public void top(float y) { setY(y); }
        public void bottom(float y) { tr[13] = y - height * tr[5]; }
        public void left(float x) { setX(x); }
        public void right(float x) { tr[12] = x - width * tr[0]; }

        public void setWidth(float w)
        {
            float s = w / width;
            scale(s, s);
        }

        public void setHeight(float h)
        {
            float s = h / height;
            scale(s, s);
        }

        public void setCenterPosition(float x, float y)
        {
            centerX(x);
            centerY(y);
        }

        public Matrix4x4 ToMatrix4x4()
        {
            var m = new Matrix4x4();
            for (int i = 0; i < 16; i++) m[i] = tr[i];
            return m;
        }

        // Size first (width, else height), then position.
        public void setupLayout(Dictionary<string, float> layout)
        {
            float v;
            if (layout.TryGetValue("width", out v)) setWidth(v);
            else if (layout.TryGetValue("height", out v)) setHeight(v);
            foreach (var kv in layout)
            {
                switch (kv.Key)
                {
                    case "x": setX(kv.Value); break;
                    case "y": setY(kv.Value); break;
                    case "center_x": centerX(kv.Value); break;
                    case "center_y": centerY(kv.Value); break;
                    case "top": top(kv.Value); break;
                    case "bottom": bottom(kv.Value); break;
                    case "left": left(kv.Value); break;
                    case "right": right(kv.Value); break;
                }
            }
        }
    }

    // Closes both eyes for a moment every few seconds.
    public class L2DEyeBlink
    {
        private const float Interval = 4f, Closing = 0.1f, Closed = 0.05f, Opening = 0.15f;
        /// <summary>
        /// Blinks every 4 seconds exactly; the SDK's L2DEyeBlink picks each gap between blinks at
        /// random.
        /// </summary>
        private float nextBlink = Interval;

        public void updateParam(live2d.Live2DModelUnity model)
        {
            float now = Time.time;
            if (now >= nextBlink + Closing + Closed + Opening) nextBlink = now + Interval;
            float t = now - nextBlink;
            float open = t < 0 ? 1f : t < Closing ? 1f - t / Closing : t < Closing + Closed ? 0f : Math.Min(1f, (t - Closing - Closed) / Opening);
            model.setParamFloat(L2DStandardID.PARAM_EYE_L_OPEN, open);
            model.setParamFloat(L2DStandardID.PARAM_EYE_R_OPEN, open);
        }
    }

    // A point in -1..1 that follows its target at a limited speed, as a face turning toward the touch.
    public class L2DTargetPoint
    {
        private const float MaxSpeedPerSecond = 4f;
        private float targetX, targetY, x, y;

        public void setPoint(float x, float y)
        {
            targetX = x;
            targetY = y;
        }

        public float getX() { return x; }
        public float getY() { return y; }

        public void update()
        {
            // Moves at a constant capped speed; the SDK's L2DTargetPoint also speeds up and slows
            // down toward the target.
            float step = MaxSpeedPerSecond * Time.deltaTime;
            x += Mathf.Clamp(targetX - x, -step, step);
            y += Mathf.Clamp(targetY - y, -step, step);
        }
    }
}
