/*
 * Raises a screen-shake event on the world camera when tapped, using a shake time set through
 * InitValues.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells
{
  public class ScreenShakeCell : ReactionCell
  {
    /// <summary>
    /// Stays null until InitValues is called; GetConfig then uses 0.5 seconds.
    /// </summary>
    private float? _shakeTime;

    public void InitValues(float? shakeTime)
    {
      _shakeTime = shakeTime;
    }

    /// <summary>
    /// A new config is built on each tap, so a later InitValues call affects the next shake.
    /// </summary>
    private ScreenShakeConfig GetConfig()
    {
      var ret = new ScreenShakeConfig()
      {
        ShakeTime = _shakeTime ?? 0.5f,
        PowerCurve = AnimationCurveHelper.EaseInCurve(),
        PositionRange = new UnityEngine.Vector3(0.1f, 0.1f, 0f),
      };
      return ret;
    }

    public override void OnTap(ColliderTappedArgs args = null)
    {
      var config = GetConfig();
      DomainEvents.Raise(new ScreenShakeEvent(config, ScreenShakeController.CameraType.WorldCamera));
    }
  }
}
