// Stand-in for UnityEngine's immediate-mode GUI, GUI elements and TextMesh (Unity 4.x API surface used by this project): nothing is drawn, input comes from host state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, used = 12,
        ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16
    }

    // The host sets Event.current (default: a Repaint event) before the OnGUI calls of a frame.
    public sealed class Event
    {
        public static Event current = new Event();
        public EventType type = EventType.Repaint;
        public Vector2 mousePosition;
        public int button;
        public int clickCount;
        public void Use() { type = EventType.Used; }
    }

    public sealed class GUIContent
    {
        public string text = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background;
    }

    public sealed class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
        public static GUIStyle none { get { return new GUIStyle(); } }
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
        public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
    }

    public sealed class GUISkin : ScriptableObject
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
        // Unknown names get a plain style of that name (Unity would warn and give none).
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s;
            if (!styles.TryGetValue(styleName, out s)) { s = new GUIStyle(); s.name = styleName; styles[styleName] = s; }
            return s;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly object value;
        internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin current;
        public static GUISkin skin { get { return current ? current : (current = ScriptableObject.CreateInstance<GUISkin>()); } set { current = value; } }

        // Host state: the caption of the button or toggle the user clicked (taken by the first
        // control with that caption), and the texts typed into the next text controls, in call order
        // (a null entry keeps the field's text).
        public static string pressedButton;
        public static readonly Queue<string> typedTexts = new Queue<string>();

        internal static bool Press(string text)
        {
            if (pressedButton == null || pressedButton != text) return false;
            pressedButton = null;
            return true;
        }
        internal static string Typed(string text) { return typedTexts.Count > 0 ? typedTexts.Dequeue() ?? text : text; }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// The rectangle and Event.current are ignored. Unity answers to a mouse click inside the
        /// rectangle, but here only a matching caption in pressedButton presses the button.
        /// </summary>
        public static bool Button(Rect position, string text) { return Press(text); }
        public static bool Toggle(Rect position, bool value, string text) { return Press(text) ? !value : value; }
        public static string TextField(Rect position, string text) { return Typed(text); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Typed(text); }
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return Typed(password); }
        public static string TextArea(Rect position, string text) { return Typed(text); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return Typed(text); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            // Calls the window function at once and returns clientRect unchanged. Unity runs
            // window functions in a later pass and returns the rectangle after any dragging.
            func(id);
            return clientRect;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        /// <summary>
        /// The option is recorded but GetRect reads only "width" options, so it never stretches or
        /// shrinks a control as Unity's layout does.
        /// </summary>
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandWidth", expand); }

        public static void BeginArea(Rect screenRect) { GUILayoutUtility.BeginArea(screenRect); }
        public static void EndArea() { GUILayoutUtility.EndArea(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { GUILayoutUtility.Horizontal(1); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.Horizontal(1); }
        public static void EndHorizontal() { GUILayoutUtility.Horizontal(-1); }
        /// <summary>
        /// Adds no space, whereas in Unity it absorbs the spare room and pushes the neighbouring
        /// controls apart.
        /// </summary>
        public static void FlexibleSpace() { }

        static Rect Next(string text, GUILayoutOption[] options) { return GUILayoutUtility.GetRect(new GUIContent(text), GUIStyle.none, options); }
        public static void Label(string text, params GUILayoutOption[] options) { Next(text, options); }
        public static bool Button(string text, params GUILayoutOption[] options) { Next(text, options); return GUI.Press(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { Next(text, options); return GUI.Press(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { Next(text, options); return GUI.Press(text) ? !value : value; }
        public static string TextField(string text, params GUILayoutOption[] options) { Next(text, options); return GUI.Typed(text); }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { Next("", options); return GUI.Typed(password); }
        public static string TextArea(string text, params GUILayoutOption[] options) { Next(text, options); return GUI.Typed(text); }
    }

    // A simple flow layout: controls fill rows of LineHeight in the current area, side by side inside
    // a horizontal group. It starts over at the top of the screen on each frame, or on ResetLayout.
    public static class GUILayoutUtility
    {
        const float LineHeight = 20, CharWidth = 8, Gap = 4;
        static readonly Stack<(Rect, float, float, float)> areas = new Stack<(Rect, float, float, float)>();
        static Rect area;
        static float x, y, rowHeight;
        static int horizontal, frame = -1;

        static void Sync() { if (frame != Time.frameCount) ResetLayout(); }
        internal static void ResetLayout()
        {
            frame = Time.frameCount;
            areas.Clear();
            area = new Rect(0, 0, Screen.width, Screen.height);
            x = y = rowHeight = 0;
            horizontal = 0;
        }
        internal static void BeginArea(Rect r) { Sync(); areas.Push((area, x, y, rowHeight)); area = r; x = y = rowHeight = 0; }
        internal static void EndArea() { if (areas.Count > 0) (area, x, y, rowHeight) = areas.Pop(); }
        internal static void Horizontal(int step)
        {
            Sync();
            horizontal = Math.Max(horizontal + step, 0);
            if (step < 0 && horizontal == 0 && x > 0) { y += rowHeight + Gap; x = rowHeight = 0; }
        }

        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            Sync();
            // Widths come from a fixed 8 per character plus 4 on each side, not from the style's
            // font: "OK" inside a horizontal group gets 2 * 8 + 2 * 4 = 24, while Unity measures
            // it with the style.
            float w = horizontal > 0 ? content.text.Length * CharWidth + 2 * Gap : area.width, h = LineHeight;
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    if (o.kind == "width") w = (float)o.value;
                }
            Rect r = new Rect(area.x + x, area.y + y, w, h);
            rowHeight = Math.Max(rowHeight, h);
            if (horizontal > 0) x += w + Gap;
            else { y += rowHeight + Gap; x = rowHeight = 0; }
            return r;
        }
    }

    public class GUIElement : Behaviour
    {
    }

    public sealed class GUITexture : GUIElement
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public sealed class GUIText : GUIElement
    {
        public string text = "";
        public Material material;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }
}
