/*
 * Helpers for immediate-mode GUI code. Some apply a temporary change to a GUI value around a
 * callback and then restore it. Foldout and scroll-view objects keep their expanded flag or scroll
 * position between frames. Text input fields are parsed on demand, and labels copy text to the
 * clipboard when clicked. The layout helpers use GUILayout, so they must run during GUI drawing.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public static class GUIHelper
    {
        public static void InnerEnabled(bool enable, Action action)
        {
            // Each call saves and restores the value it found, so nesting unwinds correctly:
            // InnerEnabled(false) inside InnerEnabled(true) leaves GUI.enabled true after the
            // inner call returns.
            var prevEnabled = GUI.enabled;
            GUI.enabled = enable;
            action();
            GUI.enabled = prevEnabled;
        }

        public static void InnerColor(Color color, Action action)
        {
            var prevColor = GUI.color;
            GUI.color = color;
            action();
            GUI.color = prevColor;
        }

        public static void InnerChangeColor(Color color, Action action)
        {
            // Same effect as InnerColor, but the inner action runs through CoEx.SafeCall via the
            // generic getter/setter form.
            InnerChangeValue(() => GUI.color, c => GUI.color = c, color, action);
        }

        public static void InnerChangeFontSize(GUIStyle style, int size, Action innerAction)
        {
            InnerChangeValue(() => style.fontSize, (int i) => style.fontSize = i, size, innerAction);
        }

        /// <summary>
        /// Properties such as GUI.color cannot be passed by ref; the getter/setter overload below
        /// handles those.
        /// </summary>
        public static void InnerChangeValue<T>(ref T value, T newValue, Action innerAction)
        {
            var prevValue = value;
            value = newValue;
            CoEx.SafeCall(innerAction);
            value = prevValue;
        }

        public static void InnerChangeValue<T>(Func<T> getter, Action<T> setter, T tempValue, Action innerAction)
        {
            // The getter runs before the setter, so the exact earlier value comes back: fontSize
            // 12 set to 20 for the action returns to 12.
            var prevValue = getter();
            setter(tempValue);
            CoEx.SafeCall(innerAction);
            setter(prevValue);
        }
        
        public static void Button(string text, Action action, params GUILayoutOption[] options)
        {
            if (GUILayout.Button(text, options))
            {
                action();
            }
        }

        /// <summary>
        /// The toggled state is returned rather than kept, so the caller must store it for the next
        /// frame, as GUIFoldout.Draw does. A click draws the body in the same frame, and the header
        /// prefix shows the state.
        /// </summary>
        public static bool DrawFoldout(bool expanded, string title, Action innerDraw, params GUILayoutOption[] options)
        {
            GUILayout.BeginVertical("Box", options);
            var expandedText = (expanded ? "v " : "> ");
            if (GUILayout.Button(expandedText + title))
            {
                expanded = !expanded;
            }
            if (expanded) innerDraw();
            GUILayout.EndVertical();

            return expanded;
        }

        /// <summary>
        /// Keeps the foldout's expanded flag between frames, since immediate-mode drawing retains
        /// no state itself.
        /// </summary>
        public class GUIFoldout
        {
            public string Title;
            public bool Expanded = false;
            public GUILayoutOption[] Options;

            public GUIFoldout(string title, bool defaultExpanded = false, params GUILayoutOption[] options)
            {
                Title = title;
                Expanded = defaultExpanded;
                Options = options;
            }

            public void Draw(Action innerDraw)
            {
                Expanded = DrawFoldout(Expanded, Title, innerDraw, Options);
            }
        }

        [Serializable]
        public class GUIScrollView
        {
            public Vector2 ScrollPosition;
            public GUILayoutOption[] Options;

            public GUIScrollView(params GUILayoutOption[] options)
            {
                Options = options;
            }

            public void Draw(Action innerDraw)
            {
                ScrollPosition = DrawScrollView(ScrollPosition, innerDraw, Options);
            }
        }
        
        public static Vector2 DrawScrollView(Vector2 scrollPosition, Action innerDraw, params GUILayoutOption[] options)
        {
            // BeginScrollView returns the position after this frame's scrolling; callers must pass
            // it back next frame or the view snaps back.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, options);
            innerDraw();
            GUILayout.EndScrollView();
            return scrollPosition;
        }
        
        /// <summary>
        /// Stores the raw text rather than a parsed value, so invalid input stays editable. Each
        /// read of TryGetValue or IsInputValid parses it again through the subclass's ParseInput.
        /// </summary>
        [Serializable]
        public abstract class GUIInputField<T>
        {
            [SerializeField]
            string _inputText;
            public string LabelText;
            public GUILayoutOption[] Options;
            
            protected GUIInputField(string labelText=null, params GUILayoutOption[] options)
            {
                LabelText = labelText;
                Options= options;
            }
            protected GUIInputField(T defaultValue, string labelText=null, params GUILayoutOption[] options) 
                : this(labelText, options)
            {
                // The default is shown as its text form; 42 becomes "42".
                _inputText = defaultValue.ToString();
            }
            
            public string RawText => _inputText;
            public bool IsInputValid
            {
                get
                {
                    T dummy;
                    return TryGetValue(out dummy);
                }
            }
            
            public bool TryGetValue(out T t)
            {
                return ParseInput(_inputText, out t);
            }
            
            protected abstract bool ParseInput(string input, out T t);

            public void Draw()
            {
                if (!string.IsNullOrEmpty(LabelText))
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(LabelText);
                    GUILayout.EndHorizontal();
                }
                // TextField returns the edited text, which must be stored or typing is lost.
                _inputText = GUILayout.TextField(_inputText, Options);
            }
        }

        public class GUIInputIntField : GUIInputField<int>
        {
            /// <summary>
            /// null cannot convert to int, so this picks the label constructor; no default text is
            /// set, and IsInputValid stays false until a number is entered.
            /// </summary>
            public GUIInputIntField() : base(null) {}
            public GUIInputIntField(string labelText=null, params GUILayoutOption[] options) 
                : base(labelText, options) {}
            public GUIInputIntField(int defaultValue, string labelText=null, params GUILayoutOption[] options) 
                : base(defaultValue, labelText, options) {}
            protected override bool ParseInput(string input, out int t)
            {
                // Blank or out-of-range input fails; "2147483648" does not parse.
                return int.TryParse(input, out t);
            }
        }
        
        public static void ClickToCopyLabelFormatted(string labelText, object copyText)
        {
            // labelText is a format string: "Id: {0}" with 7 shows "Id: 7" but copies only "7".
            ClickToCopyLabel(string.Format(labelText, copyText), copyText);
        }
        
        public static void ClickToCopyLabel(string labelText, object copyText=null)
        {
            string textToCopy = copyText == null ? labelText : copyText.ToString();
            // The "Label" style makes the button look like plain text while still reporting
            // clicks.
            if (GUILayout.Button(labelText, "Label"))
            {
                CopyToClipboard(textToCopy);
            }
        }
        
        public static void CopyToClipboard(string text)
        {
            TextEditor te = new TextEditor();
            te.content = new GUIContent(text);
            te.SelectAll();
            te.Copy();
            WoFDebug.Log($"copied to clipboard: {text}");
        }
    }
}
