/*
 * Loads the slice factory from Resources and gives it an empty slice collection and an empty color
 * list, so a Vowel slice has no definition of its own. The factory must still return a piece for
 * it.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Common.Models.Game;
using UnityEngine;
using Xunit;

public class WheelSliceFactoryTests
{
    [Fact]
    public void AWedgeOfATypeWithNoSliceDefinitionIsBuiltFromTheDefaultPiece()
    {
        var factory = Resources.Load<WheelSliceFactory>("WheelSliceFactory");
        factory.SetSliceDefinitions(ScriptableObject.CreateInstance<SliceDefinitionCollection>());
        var colors = ScriptableObject.CreateInstance<ColorDefinitionCollection>();
        colors.ColorDefinitions = new List<ColorDefinition>();
        factory.SetColorDefinitions(colors);

        var piece = factory.GetWheelSliceObject(new Slice { Type = SliceType.Vowel });

        Assert.NotNull(piece);
    }
}
