/*
 * Configures screen-shake cells from a float "ShakeTime" argument that defaults to 0.5.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class ScreenShakeCellConfig : ReactionCellConfig<ScreenShakeCell>
  {
    /// <summary>
    /// The argument name is matched case-sensitively, so "shaketime" in an object name would not be
    /// found.
    /// </summary>
    private readonly MapTapArgumentConfig ShakeConfig = new MapTapArgumentConfig<float>("ShakeTime", 0.5f);
    protected override MapTapArgumentConfigSet BuildArgumentConfigSet()
    {
      var retSet = new MapTapArgumentConfigSet()
      {
        ShakeConfig,
      };

      return retSet;
    }

    /// <summary>
    /// Fails initialisation only when SafeGetFloatValueForArgConfig returns null.
    /// </summary>
    protected override bool InitCellTyped(ScreenShakeCell cell, MapTapArgumentSet args)
    {
      var shakeVal = args.SafeGetFloatValueForArgConfig(ShakeConfig);
      if (shakeVal == null)
        return false;

      cell.InitValues(shakeVal);
      return true;
    }
  }
}
