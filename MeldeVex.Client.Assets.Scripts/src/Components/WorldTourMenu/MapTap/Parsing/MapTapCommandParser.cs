/*
 * Splits one command token of the form name(arg:val,arg:val) into its command name and a parsed
 * argument set. A token without that shape is kept whole as the name, with no arguments.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing
{
  public class MapTapCommandParser
  {
    public MapTapCommandParser(string commandName, MapTapArgumentSet args)
    {
      CommandName = commandName;
      Arguments = args;
    }

    public MapTapCommandParser() {}

    public string CommandName { get; private set; }

    public MapTapArgumentSet Arguments { get; private set; }

    private static readonly char[] ArgSplitChars = new[] { ',' };
    /// <summary>
    /// Both properties are reset first, so a reused parser never keeps values from an earlier
    /// token.
    /// </summary>
    public bool ParseCommand(string part)
    {
      CommandName = part;
      Arguments = null;

      var isValid = true;

      // For example, "shake(ShakeTime:1)" splits on both brackets into "shake", "ShakeTime:1" and
      // an empty tail. "move" fails this test, so its name stays "move" and Arguments stays null.
      if (part.Length > 2 && part.Contains("(") && part.EndsWith(")"))
      {
        var commandSplit = part.Split('(', ')');
        CommandName = commandSplit[0];
        if (commandSplit.Length > 1)
        {
          Arguments = new MapTapArgumentSet();

          // Empty entries are dropped, so "a:1,,b:2" yields two arguments and "x()" yields an
          // empty set.
          var argSplit = commandSplit[1].Split(ArgSplitChars, StringSplitOptions.RemoveEmptyEntries);
          isValid = Arguments.ParseElements(argSplit) && isValid;
        }
      }
      return isValid;
    }
  }
}
