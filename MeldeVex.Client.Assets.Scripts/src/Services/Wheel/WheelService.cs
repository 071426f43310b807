/*
 * Fetches a wheel by id through the queued network layer. On error it shows a generic network
 * alert and still calls onComplete with the response's Data, so callers must cope with a missing
 * wheel.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Wheel
{
    using System;
    using Common.Models.Game;
    using TorneVik.Common;
    using Alert;
    using Networking;
    using Utilities;
    
    public class WheelService : TorneVik.Common.Singleton<WheelService>
    {
        /// <summary>
        /// Calling this constructor is a compile error; the attribute message directs callers to
        /// the singleton instance property.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public WheelService()
        {
            
        }

        public void GetWheel(int wheelId, Action<Wheel> onComplete)
        {
            var request = WheelNetworkRequestFactory.GetWheel(wheelId, 
                response =>
                {
                    if (response.Error != null)
                        AlertService.Instance.AlertGenericNetworkError(response.Error);

                    onComplete.SafeCall(response.Data);
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }
    }
}
