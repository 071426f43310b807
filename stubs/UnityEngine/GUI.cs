// Stand-in for the Unity engine: immediate-mode GUI and Gizmos. No screen here: the calls keep their state,
// buttons are never pressed and fields hand back their text.
using System;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
        public static bool enabled { get; set; } = true;
        public static bool Button(Rect position, string text) => false;
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static string TextArea(Rect position, string text) => text;
        public static void Label(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(string text, string style, params GUILayoutOption[] options) => false;
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        /// <summary>
        /// The width is dropped here, whereas Unity's option carries it to the layout.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }

    public class TextEditor
    {
        internal static string s_Clipboard = "";
        int m_SelectStart, m_SelectEnd;
        public GUIContent content { get; set; } = new GUIContent("");
        public string text { get => content.text; set => content.text = value; }
        public void SelectAll() { m_SelectStart = 0; m_SelectEnd = content.text?.Length ?? 0; }
        /// <summary>
        /// The selection goes only to a field inside this stub, whereas Unity's TextEditor.Copy
        /// puts it on the system clipboard.
        /// </summary>
        public void Copy()
        {
            var t = content.text ?? "";
            int from = Math.Min(m_SelectStart, m_SelectEnd), to = Math.Min(Math.Max(m_SelectStart, m_SelectEnd), t.Length);
            if (to > from) s_Clipboard = t.Substring(from, to - from);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
