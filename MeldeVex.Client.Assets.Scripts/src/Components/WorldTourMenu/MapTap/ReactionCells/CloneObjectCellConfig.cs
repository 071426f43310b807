/*
 * Configures clone cells from a "lifetime" float argument and reports SkipChildParsing as true.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class CloneObjectCellConfig : ReactionCellConfig<CloneObjectCell>
  {
    public readonly MapTapArgumentConfig LifeTimeConfig = new MapTapArgumentConfig<float>("lifetime");

    protected override MapTapArgumentConfigSet BuildArgumentConfigSet()
    {
      var retSet = new MapTapArgumentConfigSet()
      {
        LifeTimeConfig,
      };
      return retSet;
    }

    public override bool SkipChildParsing
    {
      get { return true; }
    }

    /// <summary>
    /// A null result, from a wrong argument type or from no parsed value and no default, fails
    /// initialisation and leaves the cell without a lifetime.
    /// </summary>
    protected override bool InitCellTyped(CloneObjectCell cell, MapTapArgumentSet args)
    {
      var lifeTimeVal = args.SafeGetFloatValueForArgConfig(LifeTimeConfig);
      if (lifeTimeVal == null)
        return false;

      cell.InitializeValues(lifeTimeVal.Value);
      return true;
    }
  }
}
