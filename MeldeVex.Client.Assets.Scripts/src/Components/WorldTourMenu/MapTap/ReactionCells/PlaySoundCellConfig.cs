/*
 * Pairs the "sound" command with PlaySoundCell; it takes no arguments.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class PlaySoundCellConfig : ReactionCellConfig<PlaySoundCell>
  {
  }
}
