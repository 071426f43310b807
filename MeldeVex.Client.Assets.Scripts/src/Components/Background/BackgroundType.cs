/*
 * Declares BackgroundType, which tells the Block and Back background kinds apart.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;

namespace MeldeVex.Client.Assets.Scripts.Components.Background
{
    public enum BackgroundType { Block, Back }
}
