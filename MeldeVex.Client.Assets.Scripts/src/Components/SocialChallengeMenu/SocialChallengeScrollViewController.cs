using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;
using JetBrains.Annotations;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
	/// <summary>
	/// Base for challenge lists. Subclasses override the removal, refresh and event hooks; here
	/// they do nothing.
	/// </summary>
	public class SocialChallengeScrollViewController : ViewController, IDomainEventHandler<BlockListUpdatedEvent>, IDomainEventHandler<SocialChallengeGameListStateModelUpdatedEvent>, ITabContents
	{
		#region Data things

		/// <summary>
		/// Registers the needed event handlers
		/// </summary>
		protected override void ViewDidAppear()
		{
			// Domain events are received only while visible, matching the unregister on disappear.
			DomainEvents.RegisterDomainEventHandler(this);
		}

		/// <summary>
		/// Unregisters the needed event handlers
		/// </summary>
		protected override void ViewWillDisappear()
		{
			DomainEvents.UnregisterDomainEventHandler(this);
		}

		/// <summary>
		/// Removes a given social challenge entry
		/// </summary>
		/// <param name="sender">The entry that's to be removed</param>
		protected void RemoveEntry(object sender, Action onComplete)
		{
			// Sender must be a SocialChallengeEntryViewController; a null result only asserts, and
			// the next line then throws.
			var entry = sender as SocialChallengeEntryViewController;
			WoFDebug.Assert(entry != null, "Social Challenge Entry somehow not found!");
			// Removing from a sender always allows the header to be removed if this was its last
			// entry.
			RemoveEntry(entry.ChallengeGameInfo.GameId, true, onComplete);
		}

		/// <summary>
		/// Removes a given social challenge entry
		/// </summary>
		/// <param name="gameId">The entry that's to be removed</param>
		protected virtual bool RemoveEntry(string gameId, bool removeHeaderIfFinalEntry, Action onComplete = null)
		{
			// The base always reports success without removing anything.
			return true;
		}

		/// <summary>
		/// Updates the current entries individually
		/// </summary>
		protected virtual void UpdateChallengeTable()
		{
		}

		public virtual void Handle(SocialChallengeGameListStateModelUpdatedEvent evt)
		{
		}

		#endregion

		#region Event handlers

		public virtual void Handle(BlockListUpdatedEvent evt)
		{
		}

		#endregion

		#region ITabsContents

		public virtual void TabContentsWillShow()
		{
			// The list is refreshed each time the tab is shown.
			UpdateChallengeTable();
		}

		public virtual void TabContentsDidHide() { }

		bool ITabContents.IsViewVisible { get { return IsViewVisible; } }

		#endregion
	}
}
