/*
 * Player helpers for vowel affordability, display names and recognising placeholder players by
 * reserved user ids. SafeDisplayName checks those ids before any name lookup, so a player still
 * searching for an opponent, or a phantom with no name, gets a waiting label instead of a name.
 */
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class PlayerExtensions
    {
        public static bool CanAffordVowel(this Player player)
        {
            // The player can afford a vowel when money equals or exceeds the show's vowel cost.
            return player.Money >= MeldeVex.Common.Constants.Constants.Show.BuyVowelCost;
        }

        public static string SafeDisplayName(this BasePlayer player)
        {
            // A phantom that has a display name is shown by that name. Only a nameless phantom or
            // the searching-placeholder id gets the waiting text.
            var needToSearchOpponent = player.IsSearchingForOpponent() ||
                                       (player.IsPhantom() && player.DisplayName == null);
            var opponentWaitingText = "OPPONENT WAITING";
            if (needToSearchOpponent)
            {
                return opponentWaitingText;
            }

            if (player.PlayerType == PlayerType.Human)
            {
                var userNotLoggedIn = TorneVik.Common.Singleton<UserService>.Instance.User == null;
                // The human player is shown as "You" when no user is logged in; otherwise
                // this falls back from the truncated display name to Name to an empty string.
                return userNotLoggedIn ? "You" : player.TruncatedDisplayName() ?? player.Name ?? string.Empty;
            }
            return player.TruncatedDisplayName() ?? player.Name ?? string.Empty;
        }

        public static string TruncatedDisplayName(this BasePlayer player)
        {
            // Caps the display name at the configured DisplayNameMaxLength.
            var max = GameConfigurations.PlayerProfile.DisplayNameMaxLength;
            return player.DisplayName.Truncate(max);
        }

        public static bool IsSearchingForOpponent(this BasePlayer player)
        {
            return IsSearchingForOpponent(player.UserId);
        }

        public static bool IsSearchingForOpponent(int userId)
        {
            // Both id checks compare against reserved constants, and the static int overloads
            // serve callers that only have an id.
            return userId == MeldeVex.Common.Constants.Constants.UserConstants.SearchingUserId;
        }

        public static bool IsPhantom(this BasePlayer player)
        {
            return IsPhantom(player.UserId);
        }

        public static bool IsPhantom(int userId)
        {
            return userId == MeldeVex.Common.Constants.Constants.UserConstants.PhantomUserId;
        }

        public static bool HasCustomAvatar(this BasePlayer basePlayer)
        {
            // A cached picture or a non-empty picture URL each count as a custom avatar.
            return basePlayer.CachedProfilePicture != null ||
                !string.IsNullOrEmpty(basePlayer.PictureUrl);
        }

        public static bool IsInPhantomGame(this BasePlayer basePlayer, TurnBasedGameListItem gameListItem)
        {
            // Once the player is non-null, only the game list item's phantom flag decides the
            // result, so gameListItem itself must not be null.
            return basePlayer != null && gameListItem.IsPhantom;
        }
    }
}
