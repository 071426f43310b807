/*
 * A ScriptableObject asset holding a list of inner and outer color pairs, each tagged with the
 * slice color type it applies to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class ColorDefinitionCollection : ScriptableObject
    {
        public List<ColorDefinition> ColorDefinitions;
    }

    [Serializable]
    public class ColorDefinition
    {
        public SliceColor ColorType;
        public Color InnerColor;
        public Color OuterColor;
    }
}
