/*
 * Stores a command's arguments as name-to-text pairs and converts them to typed values on request.
 * ParseElements fills the dictionary from "name:value" strings. The typed getters route through
 * TryGetParsedArg, which looks up the text and hands it to a TryParse-style delegate. Missing,
 * empty and unparsable values all come back as null or default rather than throwing.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing
{
  public class MapTapArgumentSet : Dictionary<string, string>
  {
    /// <summary>
    /// Returns the set itself, so writes through it land in this dictionary.
    /// </summary>
    private Dictionary<string, string> ArgLookup
    {
      get { return this; }
    }

    /// <summary>
    /// Skips empty elements and keeps going past bad ones, so one malformed element makes the
    /// result false but still leaves every valid pair stored. For example, "speed:2" stores "2"
    /// under "speed", while "a:b:c" splits into three parts, is logged, and is not stored. A
    /// repeated name overwrites the earlier value.
    /// </summary>
    public bool ParseElements(string[] elements)
    {
      var success = true;
      foreach (var element in elements)
      {
        if (element.Length == 0)
          continue;

        var kvp = element.Split(':');
        if (kvp.Length == 2)
        {
          ArgLookup[kvp[0]] = kvp[1];
        }
        else
        {
          WoFDebug.LogError("couldn't parse argument, is it missing arg name? arg: " + element);
          success = false;
          continue;
        }
      }
      return success;
    }

    public void SetStringValue(string argName, string value)
    {
      ArgLookup[argName] = value;
    }

    public string GetStringArg(string argName, string defaultValue = null)
    {
      return ArgLookup.GetValueOrDefault(argName, defaultValue);
    }

    /// <summary>
    /// Matches the shape of float.TryParse and int.TryParse, so those methods can be passed
    /// directly.
    /// </summary>
    public delegate bool StringParseDelegate<T>(string input, out T output);

    public float? GetFloatArg(string argName, float? defaultValue = null)
    {
      return GetParsedArg<float>(argName, float.TryParse, defaultValue);
    }

    public int? GetIntArg(string argName, int? defaultValue = null)
    {
      return GetParsedArg<int>(argName, int.TryParse, defaultValue);
    }

    /// <summary>
    /// Returns null when the argument is missing, empty or fails to parse.
    /// </summary>
    public T? GetParsedArg<T>(string argName, StringParseDelegate<T> parseFunc, T? defaultValue = null) where T : struct
    {
      T parsedValue;
      return TryGetParsedArg(argName, parseFunc, out parsedValue) ? (T?)parsedValue : null;
    }

    public T GetParsedArgNullable<T>(string argName, StringParseDelegate<T> parseFunc, T defaultValue = null) where T : class
    {
      T parsedValue;
      return TryGetParsedArg(argName, parseFunc, out parsedValue) ? parsedValue : null;
    }

    /// <summary>
    /// An empty string is treated the same as a missing argument: value is set to default(T) and
    /// the result is false, and the parse function is never called.
    /// </summary>
    public bool TryGetParsedArg<T>(string argName, StringParseDelegate<T> parseFunc, out T value)
    {
      string stringVal = GetStringArg(argName);

      if (string.IsNullOrEmpty(stringVal))
      {
        value = default(T);
        return false;
      }

      if (parseFunc(stringVal, out value))
      {
        return true;
      }
      return false;
    }
  }
}
