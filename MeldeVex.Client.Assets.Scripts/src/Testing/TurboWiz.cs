/*
 * Draws a debug overlay with two foldouts configured in the inspector: one toggles the active
 * state of named groups of GameObjects, the other invokes named UnityEvents. Mode picks which
 * scroll view is shown above a bottom row of two toggle buttons, and pressing the button of the
 * open foldout closes it.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static MeldeVex.Client.Assets.Scripts.Utilities.GUIHelper;

#endregion

namespace MeldeVex.Client.Assets.Scripts.Testing
{
    public class TurboWiz : MonoBehaviour
    {
        public enum FoldoutMode
        {
            None,
            Objects,
            Events,
        }

        [Serializable]
        public class ObjSet
        {
            public string Title;
            public List<GameObject> Objects;
            public bool Enabled = true;

            public void Draw()
            {
                GUILayout.BeginHorizontal();

                // A label such as "[X] Props(3)" stands for an enabled set of three objects.
                // Clicking it flips Enabled and applies the new state to every object in the set
                // at once.
                var text = string.Format("[{0}] {1}({2})", Enabled ? "X" : " ", Title, Objects.Count);
                if (GUILayout.Button(text))
                {
                    Enabled = !Enabled;

                    UpdateObjects();
                }

                GUILayout.EndHorizontal();
            }

            /// <summary>
            /// Pushes the Enabled flag to each listed object. Awake calls this so the scene matches
            /// the saved flags before any click.
            /// </summary>
            public void UpdateObjects()
            {
                foreach (var go in Objects)
                    go.SetActive(Enabled);
            }
        }

        [Serializable]
        public class UnityEventSet
        {
            public string Title;
            public UnityEvent Event;

            public void Draw()
            {
                if (GUILayout.Button(Title))
                {
                    Event.Invoke();
                }
            }
        }

        public GUISkin _guiSkin;

        public FoldoutMode Mode;

        public List<ObjSet> Sets = new List<ObjSet>();
        public List<UnityEventSet> EventSets = new List<UnityEventSet>();

        [HideInInspector]
        public GUIScrollView MainScrollView = new GUIScrollView();

        [HideInInspector]
        public GUIScrollView EventScrollView = new GUIScrollView();

        // Use this for initialization
        private void Awake()
        {
            // Font size scales with screen width: a screen 1080 pixels wide gives 1080 / 20 = 54.
            _guiSkin.label.fontSize = Screen.width/20;
            _guiSkin.button.fontSize = Screen.width/20;

            // Apply initial state
            foreach (var set in Sets)
                set.UpdateObjects();
        }

        private void OnGUI()
        {
            // The previous skin is restored at the end so other OnGUI code keeps its own look.
            var backupSkin = GUI.skin;
            GUI.skin = _guiSkin;

            const float height = 0.95f;
            // The area spans the lower 95 percent of the screen; on a screen 1000 pixels tall it
            // starts at y = 50 with a height of 950.
            var screenheight = Screen.height * height;

            GUILayout.BeginArea(new Rect(0, Screen.height - screenheight, Screen.width, screenheight));

            // Flexible space pushes the open foldout and the button row to the bottom of the area.
            GUILayout.FlexibleSpace();

            if (Mode == FoldoutMode.Objects)
            {
                MainScrollView.Draw(() => {
                    foreach (var set in Sets)
                        set.Draw();
                });
            }
            else if(Mode == FoldoutMode.Events)
            {
                EventScrollView.Draw(() =>
                {
                    foreach (var set in EventSets)
                        set.Draw();
                });
            }

            GUILayout.BeginHorizontal();

            if (GUILayout.Button(Mode == FoldoutMode.Objects ? "[OBJECTS]" : "objects"))
            {
                // Clicking OBJECTS while it is open returns to None; otherwise it switches to
                // Objects, which closes Events.
                Mode = Mode == FoldoutMode.Objects ? FoldoutMode.None : FoldoutMode.Objects;
            }

            if (GUILayout.Button(Mode == FoldoutMode.Events ? "[EVENTS]" : "events"))
            {
                Mode = Mode == FoldoutMode.Events ? FoldoutMode.None : FoldoutMode.Events;
            }

            GUILayout.EndHorizontal();

            GUILayout.EndArea();

            GUI.skin = backupSkin;
        }
        
    }
}
