using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    /// <summary>
    /// Asks the screen shake controllers to shake: only the controller on the named camera adds
    /// the shake described by the config.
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
