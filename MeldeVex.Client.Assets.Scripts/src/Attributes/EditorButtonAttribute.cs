/*
 * Marks a method to be shown as a button and carries its display options: name, disabling in edit
 * or play mode, placement at the top and whether parameters are drawn. Every constructor disables
 * the button in edit mode.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class EditorButtonAttribute : Attribute
    {
        public EditorButtonAttribute(string displayName, bool displayAtTop = true)
        {
            DisplayName = displayName;
            DisableInEditMode = true;
            DisplayAtTop = displayAtTop;
        }

        /// <summary>
        /// With this constructor and the parameterless one, DisplayName stays null.
        /// </summary>
        public EditorButtonAttribute(bool displayAtTop)
        {
            DisableInEditMode = true;
            DisplayAtTop = displayAtTop;
        }

        public EditorButtonAttribute()
        {
            DisableInEditMode = true;
            DisplayAtTop = true;
        }

        public string DisplayName { get; set; }
        public bool DisableInEditMode { get; set; }
        public bool DisableInPlayMode { get; set; }
        public bool DisplayAtTop { get; set; }
        public bool DrawParameters { get; set; }
    }
}
