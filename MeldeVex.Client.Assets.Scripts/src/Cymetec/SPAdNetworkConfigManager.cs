using UnityEngine;
using Cymetec_SimpleJSON;
using System;
using System.Text;
using System.Collections.Generic;

namespace Cymetec
{
  /// <summary>
  /// Create and store SPAdNetworkConfigs. These configs are added or removed from SPRemoteConfig when parsing new 
  /// remote config JSON depending on if they are enabled or disabled.
  /// 
  /// Example JSON that would generate two SPAdNetworkConfigs. Note that the general ads starting tag is 
  /// <code>{"ads": { "networks": {...}}}</code>
  /// <code>
  /// JSON ({
  ///         "fb": {"age": false, "gender": true},
  ///         "vungle": {"age": false, "gender": false}
  ///      })
  /// </code>
  /// </summary> 
  public class SPAdNetworkConfigManager
  {
    /// <summary>
    /// PlayerPrefs key holding the full remote config JSON, not only the ads section.
    /// </summary>
    private const string CACHED_JSON_CONFIG_KEY = "SP.AdNetworkConfigManager.Json";
    private Dictionary<string, SPAdNetworkConfig> networkConfigs = new Dictionary<string, SPAdNetworkConfig>();

    public SPAdNetworkConfigManager()
    {

    }

    public Dictionary<string, SPAdNetworkConfig> NetworkConfigs
    {
      get
      {
        return this.networkConfigs;
      }
    }

    /// <summary>
    /// Create network configs from the given json string.
    /// </summary>
    public void InitFromJson(string json, bool cacheConfig=true)
    {
      // Clear exiting configs.
      this.networkConfigs.Clear();

      // Any exception leaves the dictionary empty rather than partly filled.
      try
      {
        var fullConfig = JSON.Parse(json);
        // If there are no config objects then we can bail early
        if (fullConfig != null && fullConfig["ads"] != null && fullConfig["ads"]["networks"] != null)
        {
          var adsConfig = fullConfig["ads"];
          // A "networks" value that is not an object gives null here, so no configs are built, but
          // the JSON is still cached below.
          var networksConfig = adsConfig["networks"] as JSONClass;
          if (networksConfig != null)
          {
            foreach (var networkKey in networksConfig.Keys)
            {
              SPAdNetworkConfig config = new SPAdNetworkConfig();
              // A network whose value is not an object gets an empty config, so it reports the
              // default tracking values.
              config.Init(networkKey, networksConfig[networkKey].AsObject);
              // Throws on a repeated network key, sending the whole parse to the catch below.
              this.networkConfigs.Add(networkKey, config);
            }
          }

          // At the end of initializing from JSON (remote config) update the cached json string to use
          // it as the starting point for future inits from cache
          if (cacheConfig)
          {
            // Saved only when the "ads" and "networks" nodes exist; otherwise the previous cache
            // is kept.
            PlayerPrefs.SetString(CACHED_JSON_CONFIG_KEY, json);
            PlayerPrefs.Save();
          }
        }
      }
      catch
      {
        SPLogger.Log("Failed to parse ad network objects in Remote Config");
        this.networkConfigs.Clear();
      }
    }

    /// <summary>
    /// Create network configs from the most recent JSON string.
    /// </summary>
    public void InitFromCache()
    {
      // Clear existing configs.
      this.networkConfigs.Clear();

      if (PlayerPrefs.HasKey(CACHED_JSON_CONFIG_KEY))
      {
        string json = PlayerPrefs.GetString(CACHED_JSON_CONFIG_KEY, String.Empty);
        // Passes false so reloading from the cache does not rewrite the same string.
        this.InitFromJson(json, false);
      }
    }

    /// <summary>
    /// Clear the cached ad network configs by removing the cached JSON so next init from cache will start with no configs.
    /// </summary>
    public void ClearCache()
    {
      PlayerPrefs.DeleteKey(CACHED_JSON_CONFIG_KEY);
    }

    /// Check if the manager contains a config by name.
    public bool ContainsNetworkConfig(string networkName)
    {
      return this.networkConfigs.ContainsKey(networkName);
    }

    /// Forward the check to networkConfigs in a safe manner if the network doesn't exist.
    public bool GetAgeTracking(string networkName)
    {
      if (this.networkConfigs.ContainsKey(networkName))
      {
        return this.networkConfigs[networkName].GetAgeTracking();
      }
      return false;
    }

    /// Forward the check to networkConfigs in a safe manner if the network doesn't exist.
    public bool GetGenderTracking(string networkName)
    {
      if (this.networkConfigs.ContainsKey(networkName))
      {
        return this.networkConfigs[networkName].GetGenderTracking();
      }
      return false;
    }

    /// Forward the check to networkConfigs in a safe manner if the network doesn't exist.
    public bool GetLocationTracking(string networkName)
    {
      if (this.networkConfigs.ContainsKey(networkName))
      {
        return this.networkConfigs[networkName].GetLocationTracking();
      }
      // An unknown network defaults to location tracking on, matching SPAdNetworkConfig.
      return true;
    }
  }
}
