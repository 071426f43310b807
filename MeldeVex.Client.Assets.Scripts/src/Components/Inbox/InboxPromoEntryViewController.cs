/*
 * Drives an inbox promo entry: Init stores the promo config, ViewDidLoad fetches the image at its
 * TextureUrl and puts it on the view, and clicks on the view are re-raised with the config's
 * DeepLink. Init must run before ViewDidLoad, since the load reads PromoConfig directly.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
	public class InboxPromoPressedArgs : EventArgs
	{
		public InboxPromoPressedArgs(string promoDeepLink)
		{
			PromoDeepLink = promoDeepLink;
		}
		
		public string PromoDeepLink { get; private set; }
	}

	public class InboxPromoEntryViewController : ViewController
	{
		#region Events

		public event EventHandler<InboxPromoPressedArgs> ButtonPressed;

		#endregion

		#region Properties

		private Services.Inbox.InboxService.InboxPromoConfig PromoConfig { get; set; }

		#endregion

		#region Public Methods

		public void Init(Services.Inbox.InboxService.InboxPromoConfig promoConfig)
		{
			PromoConfig = promoConfig;
		}

		#endregion

		#region View Lifecycle

		protected override void ViewDidLoad()
		{
			// The coroutine runs on CoEx.Instance, so the texture may arrive after the view is
			// gone; the null check then skips it.
			CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(PromoConfig.TextureUrl, tex => 
			{
				InboxPromoEntryView view = GetView<InboxPromoEntryView>();
				if (view != null)
				{
					view.Texture = tex;
				}            
			}));
		}
		
		protected override void ViewDidAppear()
		{
			InboxPromoEntryView view = GetView<InboxPromoEntryView>();
            // Subscribed on appear and removed on disappear, so repeated show and hide cycles keep
            // one subscription.
            view.ButtonPressed += ButtonPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			InboxPromoEntryView view = GetView<InboxPromoEntryView>();
            view.ButtonPressed -= ButtonPressedHandler;
		}

		#endregion

		#region Button Callbacks

		private void ButtonPressedHandler(object sender, EventArgs e)
		{
			// DeepLink is read at click time from the config stored by Init.
			ButtonPressed.InvokeIfNotNull(this, new InboxPromoPressedArgs(PromoConfig.DeepLink));
		}

		#endregion
	}
}
