/*
 * Runs registered prompt providers one at a time, in ascending Priority order, while the world
 * tour menu is on screen. ShowPrompts starts the chain. Each provider is first asked to get ready,
 * then asked to show its prompt, and FinishPrompt then decides whether to repeat that provider,
 * advance to the next one, or park. Whenever a blocking popup is open or the player header leaves
 * its expanded look, the chain pauses with WaitingForResults cleared. Header-completed and
 * alert-cancel events resume it through RestorePrompting. Providers must be registered before
 * ShowPrompts; once none remain, or after Destroy, WorldTourMenuPromptsFinishedEvent is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;
using Action = System.Action;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
	/// <summary>
	/// Result a provider hands back through FinishPrompt. Repeat is honoured only when ShowedPrompt
	/// is true, and AllowNextProvider false parks the chain instead of advancing.
	/// </summary>
	public class WorldTourMenuPromptProviderResults
	{
		public WorldTourMenuPromptProviderResults(bool showedPrompt, bool allowNextProvider = true, bool repeat = false)
		{
			ShowedPrompt = showedPrompt;
			AllowNextProvider = allowNextProvider;
			Repeat = repeat;
		}

		public bool ShowedPrompt { get; private set; }

		public bool Repeat { get; private set; }

		public bool AllowNextProvider { get; private set; }
	}

	public class WorldTourMenuPromptsManager : IDomainEventHandler, IDomainEventHandler<UserClaimedWorldTourMenuControlEvent>
    {
		/// <summary>
		/// Delay passed to CoEx.WaitAndCallback before a prompt is shown whenever
		/// NeedTimeoutBeforePromt is set.
		/// </summary>
		private const  float SanityTimeout = 0.2f;

		private class ProviderEntryInfo
		{
			public ProviderEntryInfo(IWorldTourMenuPromptProvider provider)
			{
				Provider = provider;
			}

			public IWorldTourMenuPromptProvider Provider { get; private set; }

			/// <summary>
			/// Set once GetPromptsReady has called back, so a resumed or repeated run goes straight
			/// to ShowPromptOnReady.
			/// </summary>
			public bool Ready { get; set; }
		}

		private WorldTourMenuManager WorldTourMenuManager { get; set; }

		private List<ProviderEntryInfo> PromptProviders { get; set; }

		private ProviderEntryInfo CurrentProviderInfo { get; set; }

		/// <summary>
		/// True from the moment a provider is asked to get ready until its prompt finishes or
		/// display is blocked; it prevents a second concurrent request.
		/// </summary>
		private bool WaitingForResults { get; set; }

		private bool WTMenuIsVisible { get; set; }

		private bool NeedTimeoutBeforePromt { get; set; }

		/// <summary>
		/// Rechecked after readiness and again after the delay, so a popup opened during the wait
		/// still blocks the prompt.
		/// </summary>
		private bool CanShowPrompts
		{
			get
			{
				return WorldTourMenuManager.WorldTourMenuUiActive &&
						WTMenuIsVisible &&
						!Singleton<AlertService>.Instance.IsAlertOpen &&
						!Singleton<UIService>.Instance.IsSettingsMenuOpen &&
						!Singleton<UIService>.Instance.IsFastPlayLeaderboardsPopupOpen &&
						!Singleton<UIService>.Instance.IsInboxScreenOpen;
			}
		}

		private bool Destroyed { get; set; }

		public bool IsRunning { get; private set; }

		public WorldTourMenuPromptsManager(WorldTourMenuManager worldTourMenuManager)
		{
			DomainEvents.RegisterDomainEventHandler<UserClaimedWorldTourMenuControlEvent>(this);

			PromptProviders = new List<ProviderEntryInfo>();
			WorldTourMenuManager = worldTourMenuManager;
			WTMenuIsVisible = WorldTourMenuManager.IsPlayerHeaderReadyToShowPopup;
			// Starts true so the very first prompt also goes through the delay.
			NeedTimeoutBeforePromt = true;

			Singleton<UIService>.Instance.ApplyPlayerHeaderStateCompleted += ApplyPlayerHeaderStateCompletedHandler;
			Singleton<UIService>.Instance.ApplyPlayerHeaderStateStarted += ApplyPlayerHeaderStateStartedHandler;
			Singleton<AlertService>.Instance.AlertDismissedOnCancelButton += AlertDismissedOnCancelButtonHandler; 
		}

		public void RegisterProvider(IWorldTourMenuPromptProvider provider)
		{
			if (IsRunning)
			{
				WoFDebug.Assert(false, "Prompts manager is already running. Unable to register providers.");
				return;
			}

			if (provider == null)
			{
				WoFDebug.Assert(false, "Prompts provider is null");
				return;
			}

			// Compares by reference, so the same provider instance cannot be registered twice.
			if (PromptProviders.Any(entry => entry.Provider == provider))
			{
				WoFDebug.Assert(false, "Prompts provider is already registered");
				return;
			}

			AddProvider(new ProviderEntryInfo(provider));
		}

		public void ShowPrompts()
		{
			IsRunning = true;
			CurrentProviderInfo = GetNextProvider();
			ShowPromptsInternal();
		}

		public void Destroy()
		{
			Destroyed = true;
			IsRunning = false;

			DomainEvents.UnregisterDomainEventHandler<UserClaimedWorldTourMenuControlEvent>(this);
			Singleton<UIService>.Instance.ApplyPlayerHeaderStateCompleted -= ApplyPlayerHeaderStateCompletedHandler;
			Singleton<UIService>.Instance.ApplyPlayerHeaderStateStarted -= ApplyPlayerHeaderStateStartedHandler;
			Singleton<AlertService>.Instance.AlertDismissedOnCancelButton -= AlertDismissedOnCancelButtonHandler;

		}

		/// <summary>
		/// Inserts after every entry whose priority is less than or equal to the new one, so ties
		/// keep registration order. Example: priorities [1,3,3,5] plus a new 3 gives insertAt 3,
		/// producing [1,3,3,3,5].
		/// </summary>
		private void AddProvider(ProviderEntryInfo providerEntryInfo)
		{
			int insertAt = 0;
			for (int i = 0; i < PromptProviders.Count; i++)
			{
				if (PromptProviders[i].Provider.Priority <= providerEntryInfo.Provider.Priority)
				{
					insertAt = i + 1;
				}
				else
				{
					break;
				}
			}

			PromptProviders.Insert(insertAt, providerEntryInfo);
		}

		/// <summary>
		/// Pops the head of the list, so each provider is consumed once; Repeat reuses
		/// CurrentProviderInfo instead of calling this.
		/// </summary>
		private ProviderEntryInfo GetNextProvider()
		{
			var nextPromptProvider = PromptProviders.FirstOrDefault();

			if (nextPromptProvider != null)
			{
				PromptProviders.Remove(nextPromptProvider);
			}

			return nextPromptProvider;
		}

		private void ShowPromptsInternal()
		{
			if (CurrentProviderInfo == null || Destroyed)
			{
				IsRunning = false;
				DomainEvents.Raise(new WorldTourMenuPromptsFinishedEvent());
				return;
			}

			// When the menu UI is inactive or a request is pending, this returns without
			// finishing; IsRunning stays true so RestorePrompting can retry.
			if (WorldTourMenuManager.WorldTourMenuUiActive && !WaitingForResults)
			{
				WaitingForResults = true;

				if (!CurrentProviderInfo.Ready)
				{
					CurrentProviderInfo.Provider.GetPromptsReady(ShowPromptOnReady);
				}
				else
				{
					ShowPromptOnReady();
				}
			}
		}

		private void ShowPromptOnReady()
		{
			if(Destroyed)
				return;

			WoFDebug.Assert(CurrentProviderInfo != null, "Something went wrong. CurrentProviderInfo is null.");
			CurrentProviderInfo.Ready = true;

			if (!CanShowPrompts)
			{
				// Clearing the flag lets RestorePrompting restart this provider later, skipping
				// GetPromptsReady because Ready is already set.
				WaitingForResults = false;
				return;
			}

			if (NeedTimeoutBeforePromt)
			{
				NeedTimeoutBeforePromt = false;
				// Re-enters this method after the delay with the flag now cleared, re-checking
				// Destroyed and CanShowPrompts; WaitingForResults stays true meanwhile.
				CoEx.WaitAndCallback(CoEx.Instance, SanityTimeout, ShowPromptOnReady);
			}
			else
			{
				CurrentProviderInfo.Provider.ShowPrompt(FinishPrompt);
			}
		}

		private void FinishPrompt(WorldTourMenuPromptProviderResults promptProviderResults)
		{
			if(Destroyed)
				return;

			WaitingForResults = false;

			if (promptProviderResults.ShowedPrompt)
			{
				// A shown prompt re-arms the delay, so consecutive prompts are spaced by
				// SanityTimeout.
				NeedTimeoutBeforePromt = true;
				if (promptProviderResults.Repeat)
				{
					ShowPromptsInternal();
					return;
				}
			}

			if (promptProviderResults.AllowNextProvider)
			{
				CurrentProviderInfo = GetNextProvider();
				ShowPromptsInternal();
			}
			else
			{
				// Parks the chain with IsRunning still true; the next RestorePrompting pulls the
				// following provider from the list.
				CurrentProviderInfo = null;
			}
		}

		private void ApplyPlayerHeaderStateStartedHandler(object sender, MeldeVex.Client.Assets.Scripts.Components.PlayerHeader.ApplyFullStateStartedArgs e)
		{
			// Any header state other than the expanded look hides the menu for prompting and
			// re-arms the delay.
			if (!e.NewHeaderConfig.IsSimilarToLegacyExpandedPlayerHeaderState())
			{
				WTMenuIsVisible = false;
                NeedTimeoutBeforePromt = true;
			}
		}

		private void ApplyPlayerHeaderStateCompletedHandler(object sender, EventArgs e)
		{
			if (WorldTourMenuManager.IsPlayerHeaderReadyToShowPopup)
			{
				WTMenuIsVisible = true;
				// Only resumes when the header reports it is ready for popups, which is also what
				// re-sets WTMenuIsVisible after Handle cleared it.
				RestorePrompting();
			}
		}

		private void AlertDismissedOnCancelButtonHandler(object sender, EventArgs e)
		{
			RestorePrompting();
		}

		private void RestorePrompting()
		{
			if (IsRunning && !WaitingForResults)
			{
				if (CurrentProviderInfo == null)
				{
					CurrentProviderInfo = GetNextProvider();
				}
				ShowPromptsInternal();
			}
		}

		#region Handle user claims events

		/// <summary>
		/// Blocks prompting until a later header-state completion sets WTMenuIsVisible again.
		/// </summary>
		public void Handle(UserClaimedWorldTourMenuControlEvent evt)
		{
			WTMenuIsVisible = false;
		}

		#endregion
    }
}
