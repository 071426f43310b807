/*
 * Debug view controller that adds nothing to its ViewController base.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.DebugTools
{
    class FPSViewController : ViewController
    {
    }
}
