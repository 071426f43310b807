/*
 * Describes what the player header shows: whether the whole view is visible and a state for each
 * button type. The parameterless constructor seeds all seven shown button types as Hidden, and the
 * params constructor then applies deltas on top, so a layout only needs to list the buttons it
 * changes. The static presets build named layouts this way, and the copy constructor clones
 * another config's set. Reads go straight through the dictionary indexer, so a type missing from
 * ButtonConfigs throws KeyNotFoundException.
 */
using System.Collections.Generic;

using System.Linq;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public class HeaderConfig
	{

		public HeaderConfig()
		{
			ViewVisibility = true;
			// Seeding every type here lets GetButtonState and DisableButton index any of these
			// types without a missing-key exception.
			ButtonConfigs = new ButtonConfigSet () {
					ButtonConfig.Back (ButtonState.Hidden),
					ButtonConfig.Achievements (ButtonState.Hidden),
					ButtonConfig.Leaderboards (ButtonState.Hidden),
					ButtonConfig.Tickets (ButtonState.Hidden),
					ButtonConfig.Diamonds (ButtonState.Hidden),
					ButtonConfig.ProgressBar (ButtonState.Hidden),
					ButtonConfig.Inbox (ButtonState.Hidden)
				};
		}

		public HeaderConfig(HeaderConfig config)
		{
			ViewVisibility = config.ViewVisibility;
			// Copies the set so later edits to this config never reach the source's ButtonConfigs.
			// The values are enums, so no deeper copy is needed.
			ButtonConfigs = new ButtonConfigSet(config.ButtonConfigs);
		}

		public HeaderConfig(params ButtonConfig[] buttonConfigs) : this()
		{
			// This runs after this(), so listed buttons override the Hidden defaults and unlisted
			// buttons stay Hidden.
			ApplyDelta(buttonConfigs);
		}

		/// <summary>
		/// Defaults to true. The Hidden preset turns it off while leaving every button Hidden.
		/// </summary>
		public bool ViewVisibility { get; set; }

		public ButtonConfigSet ButtonConfigs { get; private set; }

		#region Delta Methods

		public void ApplyDelta(ButtonConfigSet buttonConfigSet)
		{
			ButtonConfigs.ApplyDelta(buttonConfigSet);
		}

		public void ApplyDelta(IEnumerable<ButtonConfig> deltaSet)
		{
			// Applied in sequence order, so if a type appears twice the later state wins.
			foreach(ButtonConfig buttonConfig in deltaSet)
			{
				ApplyDelta(buttonConfig);
			}
		}

		public void ApplyDelta(ButtonConfig config)
		{
			ButtonConfigs.Add(config);
		}

		#endregion

		public ButtonState this[ButtonType buttonType]
		{
			get
			{
				return GetButtonState(buttonType);
			}
		}

		public ButtonState GetButtonState(ButtonType type)
		{
			// Throws KeyNotFoundException for a type not in the set.
			return ButtonConfigs[type];
		}

		public void DisableButton(ButtonType buttonType)
		{
			// Only Enabled is demoted to Disabled; Hidden and Disabled are left alone, so
			// disabling never makes a hidden button appear. Example:
			// Collapsed().DisableAllButtons() makes Back, Leaderboards, Tickets, Diamonds and
			// Inbox Disabled, while Achievements and ProgressBar stay Hidden.
			if(ButtonConfigs[buttonType] == ButtonState.Enabled)
			{
				ButtonConfigs[buttonType] = ButtonState.Disabled;
			}
		}

		public void DisableButtons(params ButtonType[] buttons)
		{
			for(int i = 0; i < buttons.Length; ++i)
			{
				DisableButton(buttons[i]);
			}
		}

		public HeaderConfig DisableAllButtons()
		{
			// ToArray snapshots the keys first, so the dictionary is not being enumerated while
			// DisableButton writes to it.
			DisableButtons(ButtonConfigs.Keys.ToArray());
			// Returns this so the call can chain onto a preset, as in
			// HeaderConfig.Collapsed().DisableAllButtons().
			return this;
		}

		public void HideButton(ButtonType buttonType)
		{
			// Unlike DisableButton, this forces Hidden whatever the current state is, and it adds
			// the entry if the type is absent.
			ButtonConfigs[buttonType] = ButtonState.Hidden;
		}


		#region ToString

		public override string ToString()
		{
			// Starts with the type name from object.ToString, followed by the visibility flag and
			// the button entries.
			string toReturn = base.ToString();

			toReturn += "\nViewVisibility: " + ViewVisibility + "\n";
			toReturn += WoFDebug.DictionaryContentToString<ButtonType, ButtonState>(ButtonConfigs, "({0}: {1})\n");

			return toReturn;
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Each preset lists all seven shown types explicitly, so it does not depend on the
		/// constructor defaults. Collapsed differs from CollapsedAll only in having Back Enabled.
		/// </summary>
		public static HeaderConfig Collapsed()
		{
			return new HeaderConfig(
			ButtonConfig.Back(ButtonState.Enabled),
			ButtonConfig.Achievements(ButtonState.Hidden),
			ButtonConfig.Leaderboards(ButtonState.Enabled),
			ButtonConfig.Tickets(ButtonState.Enabled),
			ButtonConfig.Diamonds(ButtonState.Enabled),
			ButtonConfig.ProgressBar(ButtonState.Hidden),
			ButtonConfig.Inbox(ButtonState.Enabled)
			);
		}

		public static HeaderConfig WorldTourMenu()
		{
			return new HeaderConfig(
			ButtonConfig.Back(ButtonState.Hidden),
			ButtonConfig.Achievements(ButtonState.Enabled),
			ButtonConfig.Leaderboards(ButtonState.Enabled),
			ButtonConfig.Tickets(ButtonState.Enabled),
			ButtonConfig.Diamonds(ButtonState.Enabled),
			ButtonConfig.ProgressBar(ButtonState.Enabled),
			ButtonConfig.Inbox(ButtonState.Enabled)
			);
		}

		public static HeaderConfig Hidden()
		{
			// Every button keeps its Hidden default; only the view flag changes.
			return new HeaderConfig() { ViewVisibility = false };
		}

		public static HeaderConfig Minimized()
		{
			return new HeaderConfig(
			ButtonConfig.Back(ButtonState.Enabled),
			ButtonConfig.Achievements(ButtonState.Hidden),
			ButtonConfig.Leaderboards(ButtonState.Hidden),
			ButtonConfig.Tickets(ButtonState.Hidden),
			ButtonConfig.Diamonds(ButtonState.Hidden),
			ButtonConfig.ProgressBar(ButtonState.Hidden),
			ButtonConfig.Inbox(ButtonState.Hidden)
			);
		}

		/// <summary>
		/// Same as OnlyCurrencies except that Leaderboards and Inbox are shown Disabled instead of
		/// Hidden.
		/// </summary>
		public static HeaderConfig MinimizedCurrencies()
		{
			return new HeaderConfig(
				ButtonConfig.Back(ButtonState.Enabled),
				ButtonConfig.Achievements(ButtonState.Hidden),
				ButtonConfig.Leaderboards(ButtonState.Disabled),
				ButtonConfig.Tickets(ButtonState.Enabled),
				ButtonConfig.Diamonds(ButtonState.Enabled),
				ButtonConfig.ProgressBar(ButtonState.Hidden),
				ButtonConfig.Inbox(ButtonState.Disabled)
			);
		}

		public static HeaderConfig CollapsedAll()
		{
			return new HeaderConfig(
			ButtonConfig.Back(ButtonState.Hidden),
			ButtonConfig.Achievements(ButtonState.Hidden),
			ButtonConfig.Leaderboards(ButtonState.Enabled),
			ButtonConfig.Tickets(ButtonState.Enabled),
			ButtonConfig.Diamonds(ButtonState.Enabled),
			ButtonConfig.ProgressBar(ButtonState.Hidden),
			ButtonConfig.Inbox(ButtonState.Enabled)
			);
		}

		public static HeaderConfig OnlyCurrencies()
		{
			return new HeaderConfig(
				ButtonConfig.Back(ButtonState.Enabled),
				ButtonConfig.Achievements(ButtonState.Hidden),
				ButtonConfig.Leaderboards(ButtonState.Hidden),
				ButtonConfig.Tickets(ButtonState.Enabled),
				ButtonConfig.Diamonds(ButtonState.Enabled),
				ButtonConfig.ProgressBar(ButtonState.Hidden),
				ButtonConfig.Inbox(ButtonState.Hidden)
				);
		}

		public static HeaderConfig OnlyDiamonds()
		{
			// Diamonds is the only visible button and is already Disabled.
			return new HeaderConfig(
				ButtonConfig.Back(ButtonState.Hidden),
				ButtonConfig.Achievements(ButtonState.Hidden),
				ButtonConfig.Leaderboards(ButtonState.Hidden),
				ButtonConfig.Tickets(ButtonState.Hidden),
				ButtonConfig.Diamonds(ButtonState.Disabled),
				ButtonConfig.ProgressBar(ButtonState.Hidden),
				ButtonConfig.Inbox(ButtonState.Hidden)
				);
		}

		#endregion
	}
}
