/*
 * Compares header configs in two ways. The visibility checks treat Enabled and Disabled alike and
 * count only Hidden as not visible. AreHeaderConfigsEquivalent requires the same view flag and the
 * same exact state for every button.
 */
using System.Linq;

using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public static class HeaderConfigExtensions
	{

		[System.Obsolete("Don't use this, just for refactoring (should be removed)")]
		public static bool IsSimilarToLegacyExpandedPlayerHeaderState(this HeaderConfig config)
		{
			HeaderConfig baseHeaderConfig = HeaderConfig.WorldTourMenu();
			foreach(KeyValuePair<ButtonType, ButtonState> kvp in config.ButtonConfigs)
			{
				// Each key of config is checked against the WorldTourMenu preset by visibility
				// only. So WorldTourMenu().DisableAllButtons() passes, while OnlyCurrencies fails
				// because its Back button is visible where the preset hides it.
				ButtonState baseState = baseHeaderConfig[kvp.Key];

				if(!kvp.Value.HasSameVisibility(baseState))
				{
					return false;
				}
			}
			return true;
		}

		public static bool HasSameVisibility(this ButtonState a, ButtonState b)
		{
			return a.IsStateVisible() == b.IsStateVisible();
		}

		public static bool IsStateVisible(this ButtonState buttonState)
		{
			return buttonState != ButtonState.Hidden;
		}

		public static bool AreHeaderConfigsEquivalent(this HeaderConfig a, HeaderConfig b)
		{
			// Covers the same instance and both-null. After this check, exactly one null means the
			// configs differ.
			if(object.ReferenceEquals(a, b))
			{
				return true;
			}

			if(a == null || b == null)
			{
				return false;
			}

			if(a.ViewVisibility != b.ViewVisibility)
			{
				return false;
			}

			return AreButtonConfigSetsEquivalent(a.ButtonConfigs, b.ButtonConfigs);
		}

		public static bool AreButtonConfigSetsEquivalent(this ButtonConfigSet a, ButtonConfigSet b)
		{
			if(object.ReferenceEquals(a, b))
			{
				return true;
			}

			if(a == null || b == null)
			{
				return false;
			}

			// With equal counts, finding every key of a in b with an equal value means the two
			// sets hold the same entries.
			if(a.Keys.Count != b.Keys.Count)
			{
				return false;
			}

			foreach(KeyValuePair<ButtonType, ButtonState> kvp in a)
			{
				if(b[kvp.Key] != kvp.Value)
				{
					return false;
				}
			}
			return true;
		}
	}
}
