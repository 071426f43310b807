/*
 * Pairs the "move" command with MoveToTouchCell; it takes no arguments.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class MoveToTouchCellConfig : ReactionCellConfig<MoveToTouchCell>
  {
  }
}
