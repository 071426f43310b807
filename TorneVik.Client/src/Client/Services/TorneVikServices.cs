using System;
using System.Reflection;
using ProtoBuf.Meta;
using UnityEngine;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Provides service lookup and instantiation
    /// for all Client services needed for
    /// a host application.
    /// </summary>
    public static class TorneVikServices
    {
        /// <summary>
        /// Unity5 out of the box has a bug when naming files on Win10 64(and possibly Win8/8.1):
        /// Application.persistentDataPath returns a path that is omitting the vendor subfolder
        /// unless the exe was built under the specified subfolder.
        /// Turning this flag on forces the TorneVik services to include it in the path when saving files.
        /// </summary>
        public static bool ForceUnityPersistentDataPath { get; set; }

        public static bool IsInitialized
        {
            get; private set;
        } = false;


        /// <summary>
        /// Called from the start of an application, client services shouldn't
        /// be accessed until after this call is made.
        /// </summary>
        /// <param name="getDeviceInfo">Must be a function that blocks until the appropriate device and game information can be loaded.</param>
        /// <param name="routes">You may pass in your own routes object (or it defaults to DefaultRoutes, set this only if your API path structure differs).</param>
        public static void Initialize(Func<DeviceInfo> getDeviceInfo, string serverUrl, TypeModel protoBufSerializer,
                                      MonoBehaviour coroutineRunner, NetworkingRoutes routes = null, float timeout = 10f, DeviceUserDto initialUser = null)
        {
            // Checked before the IsInitialized guard, so a null serializer throws even on a repeat
            // call.
            if (protoBufSerializer == null) throw new ArgumentNullException(nameof(protoBufSerializer));
            // A second call throws rather than re-registering services over the first set.
            if (IsInitialized)
            {
                throw new InvalidOperationException("Initialize should only be called once");
            }

            // One wrapper instance serves both registrations, so lookups by the concrete type and
            // by ISerializer return the same object.
            var protoBufSerializerWrapper = new ProtobufSerializer(protoBufSerializer);
            //register the specific type for services that need this
            CommonServiceFactory.Register(protoBufSerializerWrapper);
            //register the interface for all other services
            CommonServiceFactory.Register((ISerializer) protoBufSerializerWrapper);
            //register the json serializer
            CommonServiceFactory.Register((IJsonSerializer) new MiniJsonSerializer());

            // Local storage is set up before getDeviceInfo runs and before the user service loads
            // local data.
            LocalStorage.Initialize(coroutineRunner);

            //retrieve the device and game information from the implementing application
            DeviceInfo deviceInfo = getDeviceInfo();

            // Set before domain handlers and the user service initialize, so they see the current
            // game.
            GameSpecific.Game = deviceInfo.Game;

            // Handlers are found only in this assembly.
            DomainEvents.RegisterDomainEventHandlers(new[] {typeof(TorneVikServices).Assembly});
            // IsInitialized becomes true only in this callback, after local user data is loaded,
            // not when Initialize returns.
            Singleton<UserService>.Instance.Initialize(initialUser, () => {
                                                           IsInitialized = true;
                                                           //let the application know we've finished initializing (local data)
                                                           DomainEvents.Raise(new TorneVikServicesInitializedEvent());
                                                       });

            //let the device infrastructure know about the device, platform, and other pertinent information
            DeviceInfo.Initialize(deviceInfo);
            
            //initialize the singleton network service
            NetworkService.Initialize(serverUrl, deviceInfo.Platform, coroutineRunner,
                                      routes ?? NetworkingRoutes.DefaultRoutes, timeout);
        }

        /// <summary>
        /// Must be called after Titan Notifications API is initialized.
        /// </summary>
        public static void SetTitanToken(string titanToken)
        {
            // The default query string is rebuilt right after so later requests carry the new
            // token.
            DeviceInfo.Instance.TitanToken = titanToken;
            NetworkService.UpdateDefaultQueryString();
        }

        /// <summary>
        /// Used to disable authenticated pushes when they're not supported (e.g. non-story mode)
        /// </summary>
        /// <param name="pushEnabled">If the app wants to enable or disable pushes at the given time.</param>
        public static void SetPushEnabled(bool pushEnabled)
        {
            DeviceInfo.Instance.PushEnabled = pushEnabled;
            NetworkService.UpdateDefaultQueryString();
        }

        /// <summary>
        /// IsInitialized is cleared first, so services that check it stop before logout runs.
        /// </summary>
        internal static void ShutDown()
        {
            //let services know we're shutting down
            IsInitialized = false;

            //logout
            UserService userService = CommonServiceFactory.GetService<UserService>();
            userService.Logout();

            // Only these three registrations are removed; the concrete ProtobufSerializer
            // registration is left in place.
            CommonServiceFactory.Unregister<IJsonSerializer>();
            CommonServiceFactory.Unregister<ISerializer>();
            CommonServiceFactory.Unregister<UserService>();
        }

   
        public static bool IsFilePersistenceEnabled { get; set; } = true;
    }

    public class TorneVikServicesInitializedEvent : IDomainEvent
    {
    }
}
