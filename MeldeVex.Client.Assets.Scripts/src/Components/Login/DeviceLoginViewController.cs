/*
 * Chooses which platform button the device login view shows, defaulting to GooglePlay when the
 * view loads.
 */
using MeldeVex.Client.Assets.Scripts.Enums;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public class DeviceLoginViewController : LoginViewController
    {
        // Initial state
        protected override void ViewDidLoad()
        {
            // Pick a login button to show
            DeviceButtonType = LoginButtonType.GooglePlay;
        }

		#region Properties
		// Which network button to show
		public LoginButtonType DeviceButtonType
		{
			set
			{
				// Write-only. For example, GameCenter shows only the game center button,
				// GooglePlay shows only the google button, and any other value hides both.
				var view = GetView<DeviceLoginView>();
				view.EnableGameCenter = (value == LoginButtonType.GameCenter);
				view.EnableGooglePlay = (value == LoginButtonType.GooglePlay);
			}
		}
		#endregion

		#region Functions
		public void ForceGuest()
		{
			// Forwards to the view, which retags both platform buttons as Guest.
			this.GetView<DeviceLoginView>().ForceGuest();
		}
		#endregion
    }
}
