/*
 * Base for every tap reaction: each subclass implements OnTap, and args may be null.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public abstract class ReactionCell : MonoBehaviour
  {
    [EditorButton]
    public abstract void OnTap(ColliderTappedArgs args = null);
  }
}
