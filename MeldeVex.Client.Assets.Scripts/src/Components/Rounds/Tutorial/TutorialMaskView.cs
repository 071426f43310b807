/*
 * Provides a tutorial view that is attached under a given panel at a fixed base depth. Its mask
 * widget stays hidden until EnableMask fits it to a target widget's position and size.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial
{

  public class TutorialMaskView : View
  {
    [SerializeField]
    private UIWidget _mask;
    [SerializeField]
    private UIAnimation _animation;

    public override HardwareBackButtonSupport HardwareBackButtonResponse {
      get { return HardwareBackButtonSupport.Ignore; }
    }

    internal void Init( UIPanel basePanel ) {
      transform.parent = basePanel.transform;
      BaseDepth = 7001;
      _mask.SafeDeactivate();
    }

    internal void EnableMask( UIWidget widget ) {
      // Nothing happens if either the target or the mask is null. Only local position, width and
      // height are copied, not scale or rotation.
      if ( widget != null && _mask != null  ) {
        _mask.transform.localPosition = widget.transform.localPosition;
        _mask.width = widget.width;
        _mask.height = widget.height;
        _mask.SafeActivate();
      }
    }

    public override ISkippableIntroOutro IntroOutroAnimation { get { return _animation; } }
  }
}
