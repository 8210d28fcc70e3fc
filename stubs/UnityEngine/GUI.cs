// Stand-in for the Unity engine: immediate-mode GUI of the debug scenes. The engine calls OnGUI each frame; nothing is drawn,
// but the texts of the last frame's labels and buttons are kept (Drawn), and a button whose label the host presses (Press)
// answers true once, as a click would.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly List<string> s_drawing = new List<string>();
        static string s_pressed;

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        // The labels and buttons of the last OnGUI pass, as "label: text" and "button: text".
        public static IReadOnlyList<string> Drawn { get; private set; } = new string[0];
        public static string Pressed => s_pressed;
        public static void Press(string label) => s_pressed = label;
        internal static void EndFrame() { Drawn = s_drawing.ToArray(); s_drawing.Clear(); }

        public static bool Button(Rect position, string text) => Button(position, text, null);
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            s_drawing.Add("button: " + text);
            if (s_pressed != text) return false;
            s_pressed = null;
            return true;
        }
        public static void Label(Rect position, string text) => Label(position, text, null);
        public static void Label(Rect position, string text, GUIStyle style) => s_drawing.Add("label: " + text);
        public static string TextField(Rect position, string text, GUIStyle style) => text;
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => value;
    }

    public class GUISkin : Object
    {
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle textArea { get; set; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; normal = other.normal; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIUtility
    {
        static string systemCopyBuffer { get; set; } = "";
    }

    public enum TextAnchor { LowerCenter }
}
