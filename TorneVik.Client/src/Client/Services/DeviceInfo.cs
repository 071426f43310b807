/*
 * Holds device and build facts and renders them as a key=value query string. Most setters are
 * protected, so derived types supply the values. Initialize loads the app data id from the disk
 * cache and then publishes the object as the static Instance. FormFactor and Fidelity are
 * recomputed from the Unity screen width each time they are read, and ToQueryString adds network
 * reachability and platform-dependent identifiers.
 */
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class DeviceInfo
    {
        private string _version;

        public static DeviceInfo Instance { get; protected set; }

        public Platform Platform { get; protected set; }
        public PlatformStore PlatformStore { get; protected set; }

        public string Version
        {
            get { return _version; }
            protected set
            {
                _version = value;
                // Setting Version also parses it into ClientVersion, the only place ClientVersion
                // is assigned, so the two stay in step.
                ClientVersion = new ClientVersion(value);
            }
        }

        public string Bundle { get; protected set; }
        public string OS { get; protected set; }
        public string Device { get; protected set; }
        public string Locale { get; protected set; }
        public string TitanToken { get; internal set; }
        public bool PushEnabled { get; protected internal set; }


        public int Game { get; protected set; }
        public BuildType BuildType { get; protected set; }

        public int UtcOffsetInMinutes { get; protected set; }

        private string AppDataId { get; set; }
        public string AdId { get; protected set; }
        public string VenId { get; protected set; }
        public string MacAddress { get; protected set; }
        public string AndroidId { get; protected set; }
        public string IMEI { get; protected set; }
        public ClientVersion ClientVersion { get; private set; }

        public DeviceInfo()
        {
            // UtcNow minus local Now gives minutes behind UTC, rounded to absorb the tiny gap
            // between the two clock reads; for example, a UTC+2 device gives -120.
            UtcOffsetInMinutes = (int)System.Math.Round((System.DateTime.UtcNow - System.DateTime.Now).TotalMinutes);
        }


        internal static void Initialize(DeviceInfo deviceInfo)
        {
            // Reuses the cached AppDataId when GetOrCreate finds one, otherwise builds a new one
            // with a fresh GUID; until this runs AppDataId is null and c_app_data_id is sent
            // empty.
            deviceInfo.AppDataId = DiskBasedCache.GetOrCreate<AppDataId>(CacheKey.AppDataId, () => new AppDataId()).Id;

            // Instance is assigned only after the id is set, so code that reads Instance sees it
            // filled in.
            Instance = deviceInfo;
        }

        public override string ToString()
        {
            return ToQueryString();
        }

        /// <summary>
        /// Editor always reports Desktop; below 900 px wide gives Tablet, 900 to 1023 gives
        /// Tablet as well (the Amazon HD tablets).
        /// </summary>
        public virtual FormFactor FormFactor
        {
            get
            {
                if (UnityEngine.Application.isEditor) return FormFactor.Desktop;
                if (UnityEngine.Screen.width < 900) return FormFactor.Tablet;
                if (UnityEngine.Screen.width < 1024) return FormFactor.Tablet;
                return FormFactor.Desktop;
            }
        }

        public virtual FidelityType Fidelity
        {
            get
            {
                if (UnityEngine.Application.isEditor) return FidelityType.High;
                // For example, a 768 px wide screen gives Low fidelity and the Tablet form factor.
                if (UnityEngine.Screen.width < 800) return FidelityType.Low;
                return FidelityType.High;
            }
        }

        public virtual string ToQueryString()
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>
            {
                {"c_platform",   Platform.ToString().ToLower()},
                {"c_version",    Version},
                {"c_bundle",     Bundle},
                {"c_os",         OS},
                {"c_device",     Device},
                {"c_locale",     Locale},
                {"c_push_enabled", PushEnabled.ToString()},
                {"c_titan_token", TitanToken},
                {"Game", Game.ToString()},
                {"c_utc_offset",  UtcOffsetInMinutes.ToString()},
                {"c_app_data_id", AppDataId},
                {"c_form_factor", FormFactor.ToString()},
                {"c_fidelity", Fidelity.ToString()}
            };

            // Local area reachability maps to Wifi and carrier data to WWAN; any other state is
            // reported as Offline.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                parameters["c_network"] = "Wifi";
            }
            else if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                parameters["c_network"] = "WWAN";
            }
            else
            {
                parameters["c_network"] = "Offline";
            }

            // Build type and store are sent as the integer values of their enums, not as their
            // names.
            parameters["c_build"] = ((int)BuildType).ToString();
            parameters["c_store"] = ((int)PlatformStore).ToString();

            // On iOS AdId goes out as c_adid together with VenId; on every other platform AdId is
            // sent as c_google_ad_id along with the MAC, Android id and IMEI.
            if (Platform == Platform.iOS)
            {
                parameters["c_adid"] = AdId;
                parameters["c_venid"] = VenId;
            }
            else
            {
                parameters["c_mac"] = MacAddress;
                parameters["c_google_ad_id"] = AdId;
                parameters["c_android_id"] = AndroidId;
                parameters["c_imei"] = IMEI;
            }

            // Pairs are joined with & using the values as they are, so a null value produces a key
            // followed by an empty value.
            return string.Join("&", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(parameters, x => x.Key + "=" + x.Value)));
        }
    }
}
