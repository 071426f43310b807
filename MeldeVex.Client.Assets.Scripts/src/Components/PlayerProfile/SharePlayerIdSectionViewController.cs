/*
 * The controller for the share-player-ID section. While the view is shown, it listens for share
 * presses and sends a native share message that includes the device user's ID.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.NativeShare;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Users;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public class SharePlayerIdSectionViewController : ViewController
  {
    public SharePlayerIdSectionViewController()
    {
    }

    protected override void ViewDidAppear()
    {
      var view = GetView<SharePlayerIdSectionView>();
      // The view is initialized on each appearance, just before the handler is attached; the
      // handler is detached again in ViewWillDisappear.
      view.Init();
      view.ShareButtonPressed += ShareButtonPressedHandler;
    }

    protected override void ViewWillDisappear()
    {
      var view = GetView<SharePlayerIdSectionView>();
      view.ShareButtonPressed -= ShareButtonPressedHandler;
    }

    private void ShareButtonPressedHandler(object sender, EventArgs args)
    {
      var poster = "http://share.example/freeplay";
      var smsBody = "MeldeVex is a lot of fun! Play now for FREE!";
      // The device user ID from UserService is inserted into the title text.
      var title = string.Format("Try MeldeVex for FREE! My Friend ID is {0}. ", Singleton<UserService>.Instance.DeviceUserDtoId);

      // The final argument is passed as an empty string.
      Singleton<NativeShareService>.Instance.SendMMS(poster, title, smsBody, string.Empty);
    }

    public void PlayIntroAnimation(Action onComplete = null)
    {
      var view = GetView<SharePlayerIdSectionView>();
      // If the view is gone, the callback is still invoked, so callers are never left waiting; a
      // null callback is allowed.
      if (!view.IsInvalidOrDestroyed())
      {
        view.PlayIntroAnimations(onComplete);
      }
      else
      {
        onComplete.SafeCall();
      }
    }
  }
}
