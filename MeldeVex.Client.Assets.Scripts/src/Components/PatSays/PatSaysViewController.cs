/*
 * Shows a PatSaysView once it is loaded. It adds a panel only for closable instances, loads the
 * requested Pat image, then initialises the view, hooks the close event and makes the view
 * visible. ShowPatSays builds a closable, unanchored instance whose close removes it from the
 * ViewManager and passes the caller's handler along.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PatSays
{
	public class PatSaysViewController : ViewController
	{
		private Action CompletionHandler { get; set; }

		public void Init(Transform placeholder, PatAssetHelper.PatSpriteType patType, string patText, bool closeButton = false, Action completionHandler = null)
		{
			ExecuteWhenLoaded(() =>
			{
				if (closeButton)
				{
					AddViewControllerPanel(UISettings.BaseDepths.PatSaysPanelDepth, true);		
				}
				
				CompletionHandler = completionHandler;
				
				// The view is set up only inside this callback, so it stays hidden until the image
				// request answers.
				Singleton<PatAssetHelper>.Instance.GetImageOrDefault(patType, (Sprite asset) =>
				{
					// Check destroyed state after return
					if (this.IsInvalidOrDestroyed())
					{
						return;
					}

					PatSaysView view = this.GetView<PatSaysView>();
					view.Init(placeholder, asset, patText, closeButton);
					view.CloseButtonPressed += CloseButtonPressedHandler;
					
					this.SetViewIsVisible(true, true);
				});
			});
		}

		protected override void ViewWillDisappear()
		{
			// Subscription happens in Init rather than ViewDidAppear, so this removal pairs with
			// that single subscription.
			this.GetView<PatSaysView>().CloseButtonPressed -= CloseButtonPressedHandler;
		}

		private void CloseButtonPressedHandler(object sender, EventArgs args)
		{
			this.CompletionHandler.SafeCall();
		}

		public static PatSaysViewController ShowPatSays(PatAssetHelper.PatSpriteType patType, string message, Action completionHandler = null)
		{
			var vc = ViewControllerExtensions.InstantiateUiViewController<PatSaysViewController>();
			Singleton<ViewManager>.Instance.AddViewController(vc);
			vc.Init(null, patType, message, true, () => Singleton<ViewManager>.Instance.RemoveViewController(vc, completionHandler));

            return vc;    
        }
		
	}
}
