/*
 * Holds fixed strings for the achievement menu and toast, and maps an achievement's icon metadata
 * to a sprite name. Every icon sprite name is the shared prefix plus a category word, and only
 * names in the fixed set below are accepted.
 */
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
	public static class AchievementMenuSettings
	{
		private const string IconSpriteNamePrefix = "icon_achievement_";
		public const string DefaultIconSpriteName = IconSpriteNamePrefix + "misc";
		public const string WorldTourIconSpriteName = IconSpriteNamePrefix + "worldtour";
		public const string WealthIconSpriteName = IconSpriteNamePrefix + "wealth";
		public const string CollectionsIconSpriteName = IconSpriteNamePrefix + "collections";
		public const string TournamentIconSpriteName = IconSpriteNamePrefix + "tournament";
		public const string SocialIconSpriteName = IconSpriteNamePrefix + "social";
		public const string ShowIconSpriteName = IconSpriteNamePrefix + "show";
		public const string LetterIconSpriteName = IconSpriteNamePrefix + "letter";
		public const string PuzzleIconSpriteName = IconSpriteNamePrefix + "puzzle";

		public const string IncentAdFailedAlertBody = "Sorry, we're having trouble loading this sponsored message. Please try again later.";

		public const string DeepLinkMetadataKey = "deepLink";

		/// <summary>
		/// Filled with progress and total by the toast's progress label, e.g. 3/10.
		/// </summary>
		public const string ToastProgressFormat = "{0}/{1}";
		public const string ToastPrizeQuantityFormat = "x {0}";
		public const string ToastVanityFrameRewardText = "NEW FRAME";

		/// <summary>
		/// These are the only icon names GetSpriteNameForMetadata accepts, so a new icon constant
		/// must also be added here or it falls back to the default.
		/// </summary>
		private static readonly HashSet<string> ValidIconSpriteNames = new HashSet<string>
		{
			DefaultIconSpriteName,
			WorldTourIconSpriteName,
			WealthIconSpriteName,
			CollectionsIconSpriteName,
			TournamentIconSpriteName,
			SocialIconSpriteName,
			ShowIconSpriteName,
			LetterIconSpriteName,
			PuzzleIconSpriteName
		};

		/// <summary>
		/// Prefixes the suffix and returns it only if it is in the set, e.g. "puzzle" yields the
		/// puzzle icon name. Any unknown suffix, including a null one that leaves just the prefix,
		/// logs a warning and returns the misc default.
		/// </summary>
		public static string GetSpriteNameForMetadata(string metadataSuffix)
		{
			string spriteName = IconSpriteNamePrefix + metadataSuffix;
			if (!ValidIconSpriteNames.Contains(spriteName))
			{
				WoFDebug.LogWarning($"Icon sprite name '{spriteName}' not found for achievement");
				return DefaultIconSpriteName;
			}
			else
			{
				return spriteName;
			}
		}
	}
}
