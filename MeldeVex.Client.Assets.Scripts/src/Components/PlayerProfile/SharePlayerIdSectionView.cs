/*
 * The section view for sharing the player ID: it exposes a share button as the ShareButtonPressed
 * event and sets which platform share icon shows. Intro and outro animations run through an
 * optional animatic collection. When that collection is absent, the completion callback is invoked
 * at once, so callers waiting on it still continue.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public class SharePlayerIdSectionView : View
  {
    [SerializeField]
    private UIButton _shareButton;

    [SerializeField]
    private UITexture _iosShareIcon;

    [SerializeField]
    private UITexture _androidShareIcon;

    [SerializeField]
    private AnimaticCollection _animaticCollection;

    public SharePlayerIdSectionView()
    {
    }

    public event EventHandler ShareButtonPressed;

    internal void Init()
    {
      // Init has to run before presses are reported.
      _shareButton.RegisterOnClickDelegate(OnShareButtonPressed);
      // This always hides the iOS icon and shows the Android icon.
      _iosShareIcon.SafeDeactivate();
      _androidShareIcon.SafeActivate();
    }

    public override HardwareBackButtonSupport HardwareBackButtonResponse
    {
      get { return HardwareBackButtonSupport.Ignore; }
    }

    private void OnShareButtonPressed()
    {
      ShareButtonPressed.InvokeIfNotNull(this);
    }

    public override void PlayIntroAnimations(Action onComplete)
    {
      if (_animaticCollection != null)
      {
        _animaticCollection.PlayIntros(onComplete);
      }
      else
      {
        // With no animatic collection, completion is still signalled immediately.
        onComplete.SafeCall();
      }
    }

    public override void PlayOutroAnimations(Action onComplete)
    {
      if (_animaticCollection != null)
      {
        _animaticCollection.PlayOutros(onComplete);
      }
      else
      {
        onComplete.SafeCall();
      }
    }
  }
}
