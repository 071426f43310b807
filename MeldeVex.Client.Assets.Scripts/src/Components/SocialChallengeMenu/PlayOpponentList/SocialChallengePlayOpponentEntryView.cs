/*
 * Row view for one opponent. It shows the upper-cased opponent name and a status line, raises
 * PlayButtonPressed when its play button is clicked, and ignores the hardware back button.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public class SocialChallengePlayOpponentEntryView : SocialChallengePlayOpponentEntryAbstractView
	{

#pragma warning disable 649 // Field is never assigned to and will always have its default value null
		[SerializeField]
		internal Transform PlayerProfileSpawnContainer;
		[SerializeField]
		private UILabel _statusLabel;
		[SerializeField]
		private UILabel _opponent;
		[SerializeField]
		private UIButton _playButton;
#pragma warning restore 649 // Field is never assigned to and will always have its default value null

		internal event EventHandler PlayButtonPressed;

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return HardwareBackButtonSupport.Ignore;
			}
		}

		protected override void OnAwake()
		{
			_playButton.RegisterOnClickDelegate(OnPlayButtonPressed);
		}

		internal void SetOpponent(string oppoonent)
		{
			_opponent.text = oppoonent.ToUpper();
		}

		internal void SetStatusLabel(string locationString, DateTime? lastPlayedDate)
		{
			string statusText = locationString;
			// The last-played part is appended only when a date exists. With a date, the label
			// reads the location, then " -", a line break, "Last played: " and the elapsed time;
			// without one, it is the location alone.
			if (lastPlayedDate != null)
			{
				statusText += string.Format(" -\nLast played: {0}", lastPlayedDate.Value.FormattedTimeSince());
			}
			_statusLabel.text = statusText;
		}

		public void OnPlayButtonPressed()
		{
			PlayButtonPressed.InvokeIfNotNull(this);
		}
	}
}
