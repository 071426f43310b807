using UnityEngine;
using Cymetec_SimpleJSON;
using System;
using System.Collections.Generic;

namespace Cymetec
{
  /// <summary>
  /// Object representing a specific configuration for a remote Ad network. This class simply holds the data for the network.
  /// The intended use is that the actual SDKs for each ad network will request the config data for their network from us and then
  /// use it as appropriate, especially at initialization time.
  /// </summary>
  public class SPAdNetworkConfig
  {
    /// <summary>
    /// Stays "Invalid" until Init is called.
    /// </summary>
    private string networkName;
    private Dictionary<string, bool> config;

    public SPAdNetworkConfig()
    {
      this.networkName = "Invalid";
      this.config = new Dictionary<string, bool>();
    }

    /// <summary>
    /// Initialize the config with the given name and the given config parameters. The config dictionary should 
    /// simply contain keys of different config types and boolean values specifying if the config is applied or not.
    /// Example: {"age": true, "gender": false}
    /// </summary>
    public void Init(string networkName, JSONClass jsonClass)
    {
      // Clear existing values
      this.config.Clear();

      this.networkName = networkName;
      // Keys whose value cannot be read as a bool are skipped by the empty catch, so one bad entry
      // does not drop the others.
      foreach (string jsonKey in jsonClass.Keys)
      {
        try
        {
          bool value = jsonClass[jsonKey].AsBool;
          // Add would throw on a repeated key, which the catch also swallows, keeping the first
          // value.
          this.config.Add(jsonKey, value);
        }
        catch
        {
        }
      }
    }

    /// Get the name of the associated network.
    public string GetNetworkName()
    {
      return this.networkName;
    }

    /// Get the age tracking setting for this network.
    public bool GetAgeTracking()
    {
      if (this.config.ContainsKey("age"))
      {
        return this.config["age"];
      }
      return false;
    }

    /// Get the gender tracking setting for this network.
    public bool GetGenderTracking()
    {
      if (this.config.ContainsKey("gender"))
      {
        return this.config["gender"];
      }
      return false;
    }

    /// Get the location tracking setting for this network.
    public bool GetLocationTracking()
    {
      if (this.config.ContainsKey("location"))
      {
        return this.config["location"];
      }
      // Location tracking is on unless the network sets it off, unlike age and gender, which are
      // off unless set on.
      return true;
    }
  }
}
