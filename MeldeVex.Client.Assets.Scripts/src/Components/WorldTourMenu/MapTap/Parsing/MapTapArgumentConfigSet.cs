/*
 * Holds the list of argument descriptions that a reaction-cell config accepts, built either from
 * an existing list, from a params array, or by chained Append calls that each add one entry and
 * return the same set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing
{
  public class MapTapArgumentConfigSet : List<MapTapArgumentConfig>
  {
    public MapTapArgumentConfigSet(List<MapTapArgumentConfig> arguments) : base(arguments)
    {
    }

    /// <summary>
    /// The params form lets callers pass any number of configs, including none, which leaves an
    /// empty set.
    /// </summary>
    public MapTapArgumentConfigSet(params MapTapArgumentConfig[] arguments)
    {
      AddRange(arguments);
    }

    /// <summary>
    /// Returns this rather than a copy, so calls can be chained on one set.
    /// </summary>
    public MapTapArgumentConfigSet Append(MapTapArgumentConfig config)
    {
      Add(config);
      return this;
    }

    public MapTapArgumentConfigSet Append<T>(string name)
    {
      return Append(MapTapArgumentConfig.Get<T>(name));
    }

    public MapTapArgumentConfigSet Append<T>(string name, T defaultValue)
    {
      return Append(MapTapArgumentConfig.Get(name, defaultValue));
    }

    /// <summary>
    /// Matches names exactly and case-sensitively; with duplicate names the earliest entry wins,
    /// and a missing name gives null.
    /// </summary>
    public MapTapArgumentConfig FindArgumentWithName(string name)
    {
      return this.FirstOrDefault(arg => arg.Name == name);
    }
  }
}
