/*
 * Builds default configuration dictionaries and parses received ones into typed settings for store
 * offers, trials and the edit-name tutorial. Each value is read by key through ParseConfigValue,
 * which descends into nested dictionaries and converts text to int, bool or string. A store offer
 * or trial counts as enabled only when its parsed level gate is positive. The default configs
 * therefore leave offers and trials off (gate 0) and the tutorial on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.LeanplumConfigurations
{
    public class LeanplumConfigurationsHelperService : Singleton<LeanplumConfigurationsHelperService>
    {
        #region Consts
        /// <summary>
        /// These strings are the literal keys looked up in incoming dictionaries, so they must
        /// match those keys exactly, including spaces and case.
        /// </summary>
        private const string IsEnabledKey = "Enabled";
        private const string StoreFrontNameKey = "Store Front Name";
        private const string LevelGateKey = "Level Gate";
        private const string ShowEditNameTutorial = "Show Edit Name Tutorial";
        private const string BundleNameFormat = "{0} {1}";
        #endregion

        #region Singleton Setup
        public LeanplumConfigurationsHelperService()
        {
        }
        #endregion

        #region Public

        public Dictionary<string, object> GetDefaultStoreOffersConfig()
        {
            return GetDefaultLeanplumSingleBundleConfigs();
        }

        public Dictionary<string, object> GetDefaultTrialConfiguration()
        {
            return GetDefaultTrialsConfigurations();
        }

        /// <summary>
        /// Always yields exactly one offer, for the given store-front context. For example, a
        /// "Level Gate" of "5" gives an enabled config with gate 5, while a missing or non-integer
        /// value gives gate 0 and a disabled config.
        /// </summary>
        public StoreOffersLeanplumConfiguration GetStoreOffersConfiguration(
            Dictionary<string, object> config, string storeFrontContext)
        {
            var levelGate = ParseConfigValue<int>(config, LevelGateKey);
            var isEnabled = levelGate > 0;
            var offers = new List<StoreBundleConfiguration> { new StoreBundleConfiguration(storeFrontContext, levelGate) };

            return new StoreOffersLeanplumConfiguration(isEnabled, offers);
        }

        public TrialLeanplumConfiguration GetTrialConfiguration(Dictionary<string, object> config)
        {
            return ParseTrialConfiguration(config);
        }
        
        #endregion

        #region Private

        private Dictionary<string, object> GetDefaultTrialsConfigurations()
        {
            var config = new Dictionary<string, object>
            {
                { LevelGateKey, 0 }
            };
            return config;
        }

        private Dictionary<string, object> GetDefaultLeanplumSingleBundleConfigs()
        {
            var config = new Dictionary<string, object>
            {
                { LevelGateKey, 0 }
            };
            return config;
        }

        /// <summary>
        /// Produces an "Enabled" entry that holds a nested {Enabled: false} dictionary, plus
        /// entries named from the prefix and index, such as "Offer 1" and "Offer 2" for prefix
        /// "Offer" and count 2. All numbered entries share one bundleConfig instance, so a change
        /// made through one entry shows in every entry.
        /// </summary>
        private Dictionary<string, object> GetDefaultLeanplumBundlesConfigs(string namePrefix, int maxBundlesAmount)
        {
            var bundleConfig = new Dictionary<string, object>
            {
                { StoreFrontNameKey, string.Empty },
                { LevelGateKey,      0 }
            };
            var isEnabledConfig = new Dictionary<string, object>
            {
                { IsEnabledKey,      false }
            };
            var config = new Dictionary<string, object>
            {
                { IsEnabledKey,      isEnabledConfig }
            };
            
            for (var i = 1; i <= maxBundlesAmount; i++)
            {
                var bundleName = string.Format(BundleNameFormat, namePrefix, i);
                config.Add(bundleName, bundleConfig);
            }
            return config;
        }

        public TutorialLeanplumConfiguration GetTutorialConfiguration(Dictionary<string, object> config)
        {
            // A missing or unparsable value gives false, which hides the tutorial. The default
            // configuration supplies true.
            var showEditNameTutorial = ParseConfigValue<bool>(config, ShowEditNameTutorial);
            return new TutorialLeanplumConfiguration(showEditNameTutorial);
        }

        public Dictionary<string, object> GetDefaultTutorialConfiguration()
        {
            var config = new Dictionary<string, object>
            {
                { ShowEditNameTutorial, true }
            };
            return config;
        }

        private TrialLeanplumConfiguration ParseTrialConfiguration(Dictionary<string, object> config)
        {
            var levelGate = ParseConfigValue<int>(config, LevelGateKey);
            var isEnabled = levelGate > 0;
            return new TrialLeanplumConfiguration(isEnabled, levelGate);
        }

        /// <summary>
        /// A null or empty config, or a null value, returns default(T): 0, false or null. When the
        /// value is a nested dictionary, the same key is looked up inside it, so {"Enabled":
        /// {"Enabled": false}} yields false. Values are parsed from ToString(), so 7 and "7" both
        /// give 7, while "7.5" falls back to 0. Any type other than int, bool or string also gets
        /// default(T).
        /// </summary>
        private T ParseConfigValue<T>(Dictionary<string, object> config, string key)
        {
            if (config.IsNullOrEmpty())
                return default(T);

            var value = config.GetValueOrDefault(key);

            if (value == null)
                return default(T);

            if (value is Dictionary<string, object>)
                return ParseConfigValue<T>(value as Dictionary<string, object>, key);

            var t = typeof(T);

            if (t == typeof(int))
            {
                int valInt;
                if (int.TryParse(value.ToString(), out valInt))
                    return (T)System.Convert.ChangeType(valInt, t);
            }
            else if (t == typeof(bool))
            {
                bool valBool;
                if (bool.TryParse(value.ToString(), out valBool))
                    return (T)System.Convert.ChangeType(valBool, t);
            }
            else if (t == typeof (string))
            {
                var col = value.ToString();
                return (T)System.Convert.ChangeType(col, t);
            }

            return default(T);
        }

        /// <summary>
        /// Returns null for a null or empty config. Otherwise it skips any entry whose key does not
        /// match the pattern, or whose value is not a dictionary holding both a store-front name
        /// and a level gate.
        /// </summary>
        private List<StoreBundleConfiguration> ParseAllPossibleBundlesFromConfig(Dictionary<string, object> config, string storeFrontContext, string regexConfigPattern)
        {
            if (config.IsNullOrEmpty())
                return null;

            var configurations = new List<StoreBundleConfiguration>();
            foreach (var item in config)
            {
                if (!Regex.IsMatch(item.Key, regexConfigPattern))
                    continue;
                var bundleConfig = item.Value as Dictionary<string, object>;
                if ( bundleConfig == null ||
                    !bundleConfig.ContainsKey(StoreFrontNameKey) ||
                    !bundleConfig.ContainsKey(LevelGateKey))
                    continue;
                var name = bundleConfig[StoreFrontNameKey].ToString();
                int levelGate;
                if (!string.IsNullOrEmpty(name) && int.TryParse(bundleConfig[LevelGateKey].ToString(), out levelGate))
                {
                }
            }
            return configurations;
        }

        #endregion
    }

    /// <summary>
    /// A bundle is enabled only when its level gate is positive. StoreListingSku queries
    /// PurchaseService on every access and returns the first listing for the context, or the
    /// default when there is none.
    /// </summary>
    public class StoreBundleConfiguration
    {
        public StoreBundleConfiguration(string storeFrontContext, int levelGate)
        {
            StoreFrontContext = storeFrontContext;
            LevelGate = levelGate;
        }

        public bool IsEnabled
        {
            get { return LevelGate > 0; }
        }

        public int LevelGate { get; private set; }


        private string StoreFrontContext { get; set; }

        public StoreListingSku StoreListingSku
        {
            get { return PurchaseService.Instance.GetAllStoreFrontStoreListingSkus(StoreFrontContext).FirstOrDefault(); }
        }
    }

    public class StoreOffersLeanplumConfiguration
    {
       
        public StoreOffersLeanplumConfiguration(bool isEnabled, List<StoreBundleConfiguration> offers)
        {
            IsEnabled = isEnabled;
            Offers = offers;
        }

        public bool IsEnabled { get; private set; }
        
        public List<StoreBundleConfiguration> Offers { get; private set; }
    }

    public class TrialLeanplumConfiguration
    {
        /// <summary>
        /// IsEnabled is stored separately from LevelGate. ParseTrialConfiguration derives it as
        /// levelGate &gt; 0, so the two agree when built there.
        /// </summary>
        public TrialLeanplumConfiguration(bool isEnabled, int levelGate)
        {
            IsEnabled = isEnabled;
            LevelGate = levelGate;
        }

        public bool IsEnabled { get; private set; }

        public int LevelGate { get; private set; }
    }

    public class TutorialLeanplumConfiguration
    {
        public TutorialLeanplumConfiguration(bool showEditNameTutorial)
        {
            ShowEditNameTutorial = showEditNameTutorial;
        }

        public bool ShowEditNameTutorial { get; private set; }
    }
}
