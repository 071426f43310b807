/*
 * Turns a scene object's name into a list of parsed commands. The name goes through TrimPrefix
 * with the tap prefix and is then split on underscores. Each piece goes to a fresh
 * MapTapCommandParser, and only pieces that parse cleanly are kept. The overall result is false if
 * any piece fails.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing
{
  public class MapTapObjectParser
  {
    public MapTapObjectParser()
    {
    }

    public MapTapObjectParser(string name)
    {
      ParseObjectName(name);
    }

    public string ObjectName { get; private set; }
    public List<MapTapCommandParser> Commands { get; private set; }

    public bool ParseObjectName(string name)
    {
      ObjectName = name;
      List<MapTapCommandParser> outCommands;
      // Commands is assigned even when parsing fails, holding whichever commands did parse.
      bool parseResult = TryGetCommandsFromName(name, out outCommands);
      Commands = outCommands;
      return parseResult;
    }

    private static bool TryGetCommandsFromName(string name, out List<MapTapCommandParser> ret)
    {
      ret = new List<MapTapCommandParser>();

      name = name.TrimPrefix(MapTapCellFactory.MapTapObjectPrefix);
      var success = true;
      // Underscores separate commands, so an argument value cannot contain one. For example,
      // "move_shake(ShakeTime:1)" gives "move" and "shake(ShakeTime:1)".
      var commandRaw = name.Split('_');
      foreach (var command in commandRaw)
      {
        var cmdParser = new MapTapCommandParser();
        var curCommandSuccess = cmdParser.ParseCommand(command);
        // A failing command is logged and left out, but the remaining commands are still parsed.
        if (curCommandSuccess)
        {
          ret.Add(cmdParser);
        }
        else
        {
          WoFDebug.LogError("Error parsing command: {0}\nin name: {1}".FormatText(command, name));
        }
        success = success && curCommandSuccess;
      }

      return success;
    }
  }
}
