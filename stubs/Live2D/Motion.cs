// Stand-in for the Live2D SDK's motions: .mtn motions (text: "$fps=30", "$fadein=ms", "PARAM_ID=v0,v1,...") and expressions (JSON), applied to a model with fade in and fade out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace live2d
{
    public abstract class AMotion
    {
        protected int fadeInMs = 1000;
        protected int fadeOutMs = 1000;

        public void setFadeIn(int ms) { fadeInMs = ms; }
        public void setFadeOut(int ms) { fadeOutMs = ms; }

        // Length in ms, -1 for a motion that never ends on its own.
        public abstract long getDurationMs();

        public abstract void updateParamExe(Live2DModelUnity model, long timeMs, float weight);

        // Weight from the fades: 0 to 1 over fade-in, back to 0 over fade-out before endMs.
        internal float FadeWeight(long timeMs, long endMs)
        {
            // Fades rise and fall linearly here; the SDK eases the fade weight along a sine curve.
            float w = fadeInMs <= 0 ? 1f : Math.Min(1f, (float)timeMs / fadeInMs);
            if (endMs >= 0 && fadeOutMs > 0) w = Math.Min(w, Math.Max(0f, (float)(endMs - timeMs) / fadeOutMs));
            return w;
        }
    }

    public class Live2DMotion : AMotion
    {
        private float fps = 30f;
        private readonly List<KeyValuePair<string, float[]>> curves = new List<KeyValuePair<string, float[]>>();
        private int frames;

        public static Live2DMotion loadMotion(byte[] bytes)
        {
            var motion = new Live2DMotion();
            string text = bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || eq <= 0) continue;
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                float f;
                if (key == "$fps") { if (TryFloat(value, out f) && f > 0) motion.fps = f; }
                else if (key == "$fadein") { if (TryFloat(value, out f)) motion.fadeInMs = (int)f; }
                else if (key == "$fadeout") { if (TryFloat(value, out f)) motion.fadeOutMs = (int)f; }
                else if (key[0] != '$')
                {
                    var values = new List<float>();
                    foreach (string s in value.Split(',')) if (TryFloat(s.Trim(), out f)) values.Add(f);
                    if (values.Count == 0) continue;
                    motion.curves.Add(new KeyValuePair<string, float[]>(key, values.ToArray()));
                    motion.frames = Math.Max(motion.frames, values.Count);
                }
            }
            return motion;
        }

        private static bool TryFloat(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

        public override long getDurationMs() { return (long)(frames * 1000f / fps); }

        public override void updateParamExe(Live2DModelUnity model, long timeMs, float weight)
        {
            if (frames == 0) return;
            float t = timeMs * fps / 1000f;
            foreach (var c in curves)
            {
                float[] v = c.Value;
                int i = Math.Min((int)t, v.Length - 1);
                int j = Math.Min(i + 1, v.Length - 1);
                float frac = Math.Min(1f, t - (int)t);
                model.setParamFloat(c.Key, v[i] + (v[j] - v[i]) * frac, weight);
            }
        }
    }
}

namespace live2d.framework
{
    // An expression: parameters set, added to or multiplied while it is on.
    public class L2DExpressionMotion : AMotion
    {
        private readonly List<KeyValuePair<string, KeyValuePair<string, float>>> parameters = new List<KeyValuePair<string, KeyValuePair<string, float>>>();

        public static L2DExpressionMotion loadJson(byte[] bytes)
        {
            var expression = new L2DExpressionMotion();
            if (bytes == null || bytes.Length == 0) return expression;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(bytes))
                {
                    JsonElement root = doc.RootElement, e;
                    if (root.TryGetProperty("fade_in", out e) && e.ValueKind == JsonValueKind.Number) expression.fadeInMs = e.GetInt32();
                    if (root.TryGetProperty("fade_out", out e) && e.ValueKind == JsonValueKind.Number) expression.fadeOutMs = e.GetInt32();
                    if (root.TryGetProperty("params", out e) && e.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement p in e.EnumerateArray())
                        {
                            JsonElement id, val, calc;
                            if (!p.TryGetProperty("id", out id) || !p.TryGetProperty("val", out val)) continue;
                            string how = p.TryGetProperty("calc", out calc) ? calc.GetString() : "add";
                            expression.parameters.Add(new KeyValuePair<string, KeyValuePair<string, float>>(id.GetString(), new KeyValuePair<string, float>(how, val.GetSingle())));
                        }
                }
            }
            catch (JsonException)
            {
            }
            return expression;
        }

        public override long getDurationMs() { return -1; }

        public override void updateParamExe(Live2DModelUnity model, long timeMs, float weight)
        {
            foreach (var p in parameters)
            {
                if (p.Value.Key == "set") model.setParamFloat(p.Key, p.Value.Value, weight);
                else if (p.Value.Key == "mult") model.multParamFloat(p.Key, p.Value.Value, weight);
                else model.addToParamFloat(p.Key, p.Value.Value, weight);
            }
        }
    }
}
