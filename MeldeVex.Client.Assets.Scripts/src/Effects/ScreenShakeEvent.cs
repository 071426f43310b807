using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    /// <summary>
    /// Asks the ScreenShakeController of the given camera to shake with the given config.
    /// </summary>
    public class ScreenShakeEvent : IDomainEvent
    {
        public ScreenShakeEvent(ScreenShakeConfig screenShakeConfig, ScreenShakeController.CameraType cameraType)
        {
            ScreenShakeConfig = screenShakeConfig;
            CameraType = cameraType;
        }

        public ScreenShakeConfig ScreenShakeConfig { get; private set; }
        public ScreenShakeController.CameraType CameraType { get; private set; }
    }
}
