/*
 * Serves key-value settings fetched by a network request for the logged-in user, keeps a copy in
 * the disk cache, and converts values to typed results on demand. The constructor loads the disk
 * copy, asks for a refresh and subscribes to login and logout events. Login triggers a refresh,
 * and logout clears the data. Typed getters memoize each converted result, including the default
 * returned after a failure, in a dictionary that is emptied whenever the configuration is
 * replaced.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Common;
using MeldeVex.Common.Models.Configuration;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Configuration
{
    public class ConfigurationService : Singleton<ConfigurationService>, IDomainEventHandler, IDomainEventHandler<UserLoggedOutEvent>, IDomainEventHandler<UserLoggedInEvent>
    {
        /// <summary>
        /// Set before a request is queued and cleared in its callback whether or not it succeeded,
        /// so non-forced refreshes in the meantime return early.
        /// </summary>
        private bool Refreshing { get; set; }

        private Common.Models.Configuration.Configuration _configuration = null;

        [Obsolete("Use instance property to access singleton", true)]
        public ConfigurationService()
        {
            ConvertedValues = new Dictionary<string, object>();

            // Loading the cached copy before refreshing lets the one-hour check use its Updated
            // time and skip the request when that copy is recent.
            _configuration = DiskBasedCache.Get<Common.Models.Configuration.Configuration>(WheelCacheKeys.Configuration);

            RefreshConfiguration();

            DomainEvents.RegisterDomainEventHandler(this);
        }

        private Dictionary<string, object> ConvertedValues { get; set; }

        private Common.Models.Configuration.Configuration Configuration
        {
            get { return _configuration; }
            // The single path for replacing data: it drops all memoized conversions so stale typed
            // values are never served, and writes the new value, null on logout, to the disk
            // cache.
            set
            {
                _configuration = value;

                ConvertedValues = new Dictionary<string, object>();
                DiskBasedCache.Set(WheelCacheKeys.Configuration, value);
            }
        }

        public T GetValue<T>(string variableName, T defaultValue)
        {
            try
            {
                // The memo is keyed by name only, so a stored default from an earlier failure is
                // returned again; asking for the same name as another type makes the cast throw,
                // and the catch stores the new default.
                if (ConvertedValues.ContainsKey(variableName))
                {
                    return (T)ConvertedValues[variableName];
                }
                if (Configuration != null && Configuration.Config.ContainsKey(variableName))
                {
                    var stringRepresentation = Configuration.Config[variableName];
                    // For example, a stored "abc" read as int makes ChangeType throw; the
                    // exception is logged and the default is memoized, so later calls return it
                    // without retrying.
                    var result = (T)Convert.ChangeType(stringRepresentation, typeof(T));
                    ConvertedValues[variableName] = result;
                    return result;
                }
                return defaultValue;
            }
            catch (Exception e)
            {
                WoFDebug.LogException(e);
                ConvertedValues[variableName] = defaultValue;
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns the raw string with no memo and no exception handling.
        /// </summary>
        public string GetValue(string variableName, string defaultValue = null)
        {
            if (Configuration != null && Configuration.Config.ContainsKey(variableName))
            {
                return Configuration.Config[variableName];
            }
            return defaultValue;
        }

        public T GetValue<T>(string variableName, T defaultValue, Func<Dictionary<string, object>, T> deserializer) where T : class
        {
            try
            {
                if (ConvertedValues.ContainsKey(variableName))
                {
                    return (T)ConvertedValues[variableName];
                }
                if (Configuration != null && Configuration.Config.ContainsKey(variableName))
                {
                    var json = Configuration.Config[variableName];
                    // The value must be a JSON object; the parsed dictionary goes to the caller's
                    // deserializer, and any exception from parsing or the deserializer falls back
                    // to the default.
                    var dictValue = CommonServiceFactory.GetService<IJsonSerializer>().Deserialize<Dictionary<string, object>>(json);
                    var returnValue = deserializer(dictValue);
                    ConvertedValues[variableName] = returnValue;
                    return returnValue;
                }
                return defaultValue;
            }
            catch (Exception e)
            {
                WoFDebug.LogException(e);
                ConvertedValues[variableName] = defaultValue;
                return defaultValue;
            }
        }

        public T GetListValue<T>(string variableName, Func<List<object>, T> deserializer, T defaultValue) where T : class
        {
            try
            {
                if (ConvertedValues.ContainsKey(variableName))
                {
                    return (T)ConvertedValues[variableName];
                }
                if (Configuration != null && Configuration.Config.ContainsKey(variableName))
                {
                    var json = Configuration.Config[variableName];
                    // Same flow as the object overload, but the value must be a JSON array.
                    var dictValue = CommonServiceFactory.GetService<IJsonSerializer>().Deserialize<List<object>>(json);
                    var returnValue = deserializer(dictValue);
                    ConvertedValues[variableName] = returnValue;
                    return returnValue;
                }
                return defaultValue;
            }
            catch (Exception e)
            {
                WoFDebug.LogException(e);
                ConvertedValues[variableName] = defaultValue;
                return defaultValue;
            }
        }

        public void RefreshConfiguration(bool force = false)
        {
            // Unless forced, no request is made while one is in flight, with nobody logged in, or
            // when the data was updated under an hour ago.
            if (!force
                && (Refreshing
                    || !UserService.Instance.IsLoggedIn
                    || (Configuration != null && (DateTime.UtcNow - Configuration.Updated < TimeSpan.FromHours(1)))))
            {
                return;
            }

            Refreshing = true;

            var request = WheelNetworkRequestFactory.GetConfiguration(UserService.Instance.DeviceUserDtoId, response =>
            {
                // On error the current configuration, possibly the disk copy, is kept.
                if (response.Error == null)
                {
                    Configuration = response.Data;
                }
                Refreshing = false;
            });
            NetworkService.QueueNetworkRequest(request);
        }

        private void Reset()
        {
            // Going through the setter also clears the memo and overwrites the disk cache.
            Configuration = null;
        }

        public void Handle(UserLoggedInEvent evt)
        {
            // Logout sets the configuration to null, so a later login skips the one-hour check and
            // fetches again.
            RefreshConfiguration();
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }
    }
}
