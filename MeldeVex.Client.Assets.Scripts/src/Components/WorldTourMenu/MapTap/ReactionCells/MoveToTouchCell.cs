/*
 * Moves its GameObject to the world position of the tap that triggered it.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Tappables;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class MoveToTouchCell : ReactionCell
  {
    public override void OnTap(ColliderTappedArgs args = null)
    {
      // Calling OnTap without arguments only logs, because there is no tap position to use.
      if (args != null)
      {
        transform.position = args.TapPosition;
      }
      else
      {
        WoFDebug.LogError("No ColliderTappedArgs supplied to: " + gameObject.name, this);
      }
    }
  }
}
