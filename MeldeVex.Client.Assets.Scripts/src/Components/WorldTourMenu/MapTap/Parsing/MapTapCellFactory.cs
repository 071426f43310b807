/*
 * Recognises tap objects by name prefix and maps command words to the shared config objects that
 * describe each reaction cell. Callers look up a command to get its config or cell type. An
 * editor-only accessor returns a copy of the table.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Tappables;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing
{
  public static class MapTapCellFactory
  {
    public const string MapTapRootName = "tap_root";
    /// <summary>
    /// "tap_root" itself starts with this prefix, so a root name also passes IsMapTapObject.
    /// </summary>
    public const string MapTapObjectPrefix = "tap_";


    /// <summary>
    /// Each command maps to a single config instance that every lookup shares. Keys use the default
    /// case-sensitive comparer, so "Move" finds nothing even though the prefix checks ignore case.
    /// </summary>
    private static readonly Dictionary<string, ReactionCellConfig> CellConfigLookup = new Dictionary
      <string, ReactionCellConfig>
    {
      {"animation", new PlayAnimationCellConfig()},
      {"particle", new PlayParticlesCellConfig()},
      {"move", new MoveToTouchCellConfig()},
      {"clone", new CloneObjectCellConfig()},
      {"sound", new PlaySoundCellConfig()},
      {"shake", new ScreenShakeCellConfig()},
    };

    public static bool IsMapTapObject(string objectName)
    {
      // Lower-casing first makes "TAP_move" match as well as "tap_move".
      return objectName.ToLower().StartsWith(MapTapObjectPrefix);
    }

    public static bool IsMapTapRoot(string objectName)
    {
      return objectName.ToLower().StartsWith(MapTapRootName);
    }

    public static bool IsMapTapRoot(Transform trans)
    {
      return IsMapTapRoot(trans.name);
    }

    public static ReactionCellConfig GetCellConfigForCommand(string command)
    {
      // Gives null for an unknown command instead of throwing.
      return CellConfigLookup.GetValueOrDefault(command, null);
    }

    public static bool TryGetCellConfigForCommand(string command, out ReactionCellConfig config)
    {
      return CellConfigLookup.TryGetValue(command, out config);
    }

    /// <summary>
    /// Reports the cell type through the config, so the type always agrees with the config found
    /// for the same command.
    /// </summary>
    public static bool TryGetCellTypeForCommand(string command, out Type type)
    {
      ReactionCellConfig config;
      if (TryGetCellConfigForCommand(command, out config))
      {
        type = config.CellType;
        return true;
      }

      type = null;
      return false;
    }

    public static Dictionary<string, ReactionCellConfig> EDITOR_GetTapReactionCellConfigs()
    {
      // The dictionary is copied, so editing the result leaves the table untouched, but the config
      // objects inside are the same shared instances.
      return new Dictionary<string, ReactionCellConfig>(CellConfigLookup);
    }
  }
}
