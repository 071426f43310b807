/*
 * Reads one float argument from a parsed argument set, falling back to the config's default value
 * when the set or the argument is absent.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing
{
  public static class MapTapArgumentListExtensions
  {
    public static float? SafeGetFloatValueForArgConfig(this MapTapArgumentSet argumentSet, MapTapArgumentConfig config)
    {
      // A null set returns the default at once, before the type check below runs.
      if (argumentSet == null)
        return (float?)config.DefaultValue;

      if (config.ArgumentType != typeof (float))
      {
        Debug.LogError("Trying to parse float, but the arg type is " + config.ArgumentType);
        return null;
      }

      // A missing, empty or unparsable value falls through to the default.
      return argumentSet.GetFloatArg(config.Name) ?? (float?)config.DefaultValue;
    }
  }
}
