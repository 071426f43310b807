/*
 * Describes one club news feed entry for protobuf serialization, with an id, timestamp, item type
 * and a map of string parameters. The protected helpers let subclasses read typed values from
 * Params, and each returns null when the key is missing or the text does not convert.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common.Enums;

namespace MeldeVex.Common.Models.ClubFeed
{
  [ProtoContract]
  public class ClubNewsfeedItemDto
  {
    [ProtoMember(1)]
    public string Id { get; set; }

    [ProtoMember(2)]
    public DateTime Timestamp { get; set; }

    [ProtoMember(3)]
    public ClubNewsfeedItemType ItemType { get; set; }

    [ProtoMember(4)]
    public Dictionary<string, string> Params { get; set; }

    protected int? TryGetIntParam(string key)
    {
      // Params must be non-null here, because TryGetValue is called on it directly; for example
      // "12" gives 12, while "abc" or a missing key gives null.
      if (Params.TryGetValue(key, out string value))
      {
        if (int.TryParse(value, out int intValue))
        {
          return intValue;
        }
      }
      return null;
    }

    protected string TryGetStringParam(string key)
    {
      if (Params.TryGetValue(key, out string value))
      {
        return value;
      }
      return null;
    }

    protected ClubMembershipRoles? TryGetRoleParam(string key)
    {
      if (Params.TryGetValue(key, out string value))
      {
        try
        {
          // Enum.Parse accepts a member name or a numeric string, and any exception it throws is
          // swallowed so the method falls through to null.
          return (ClubMembershipRoles) Enum.Parse(typeof(ClubMembershipRoles), value);
        }
        catch (Exception)
        {
        }
      }
      return null;
    }
  }
}
