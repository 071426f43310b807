/*
 * A plain view for the challenge list; its only behavior is to ignore the hardware back button.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
	public class SocialChallengeScrollView : View
	{
		public SocialChallengeScrollView( )
		{
		}

		public override View.HardwareBackButtonSupport HardwareBackButtonResponse { get { return View.HardwareBackButtonSupport.Ignore; } }
	}
}
