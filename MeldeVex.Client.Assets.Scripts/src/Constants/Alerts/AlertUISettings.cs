/*
 * Collects the fixed texts for alert dialogs, grouped into one nested class per alert kind. The
 * groups hold headers, bodies and button labels, and several of them hold composite format strings
 * for string.Format. The only logic is a switch that maps user account types to display names. All
 * values are public const strings, so they are copied into the code that uses them, and dependent
 * assemblies must be rebuilt after a change. Strings ending in Format or named Formatted, along
 * with some others, contain numbered placeholders, and callers must supply one argument per
 * placeholder.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants.Alerts
{
    using MeldeVex.Client.Assets.Scripts.Services.Users;

    /// <summary>
    /// Every class here is non-static except the last three, but they are only used as holders for
    /// constants.
    /// </summary>
    public class AlertUISettings
    {
        public const string DefaultErrorTitle = "Error";

        public class Default
        {
            /// <summary>
            /// Accept and dismiss both read OK. Cancel is the only default that differs.
            /// </summary>
            public const string AcceptButtonText = "OK";
            public const string CancelButtonText = "CANCEL";
            public const string DismissButtonText = "OK";
        }

        public class PromptQuitApplication
        {
            public const string HeaderText = "QUIT GAME";
            public const string BodyText = "Are you sure you would like to exit the game?";
            public const string AcceptButtonText = "YES";
            public const string CancelButtonText = "NO";
        }

        public class FacebookInviteComplete
        {
            public const string HeaderText = "INVITATION SENT!";
            public const string BodyText = "You have successfully invited your friend to MeldeVex.";
        }
        
        public class FacebookIncentivize
        {
            public const string TitleText = "Facebook";
            /// <summary>
            /// Takes two arguments, filled in order into {0} and {1}.
            /// </summary>
            public const string BodyText = "{0} FREE {1}!";
            public const string AcceptButtonText = "LOGIN";
        }

        public class LevelUp
        {
            public const string DismissButtonText = "CLAIM!";
            public const string TitleText = "LEVEL UP";
        }

        public class PassportOrLevelRequired
        {
            public const string PassportRequiredTitle = "NEW CITY AWAITS!";
            public const string NeedLevelTitle = "PASSPORT ACQUIRED!";
            /// <summary>
            /// LevelHeader and NeedLevelDescription each take one level argument.
            /// PassportRequiredDescription takes one argument for the passport name.
            /// </summary>
            public const string LevelHeader = "Level {0}";
            public const string PassportRequiredDescription = "You need the {0} Passport to get in.";
            public const string NeedLevelDescription = "Complete Level {0} to get in.";
        }

        public class RedeemPassport
        {
            public const string Title = "NEW CITY UNLOCKED!";
            public const string DismissButton = "REDEEM PASSPORT";
        }

        public class ObjectiveReward
        {
            public const string DismissButtonText = "GREAT!";
            public const string HeaderText = "MILESTONE COMPLETED!";
            public const string HeaderTextMultipleRewards = "MILESTONES COMPLETED!";
            /// <summary>
            /// Both prefixes end with a space so that a score can be appended directly.
            /// </summary>
            public const string ObjectiveCumulativePrefix = "Cumulative Score: ";
            public const string ObjectiveShowScorePrefix = "Show Score: ";
        }

        public class CollectionRedemption
        {
            public const string Header = "COLLECTION COMPLETE!";
            /// <summary>
            /// The body is an empty string.
            /// </summary>
            public const string Body = "";
            public const string AcceptButtonText = "CLAIM!";
            public const string NoRewardDataError = "Cannot find rewards' data.";
            public const string DismissButtonText = "GREAT!";
        }

        public class GiveUpShow
        {
            public const string Header = "End Show?";
            /// <summary>
            /// VannaGiftBody contains a newline that splits the question from the warning.
            /// </summary>
            public const string VannaGiftBody = "Are you sure?\nIf you leave now, you will forfeit the game and your current win streak.";
            public const string BodyWithAFee = "If you leave now, you will forfeit the game.";
            public const string BodyWithoutFee = "Are you sure you want to leave the show?";
            public const string AcceptButton = "YES";
            public const string CancelButton = "NO";
        }

        public class OnlyDefaultLettersError
        {
            public const string Header = "Warning";
            /// <summary>
            /// The default letter list is written into the message itself, so it must be edited
            /// here if that list changes.
            /// </summary>
            public const string Body = "Puzzle contains only the default (R, S, T, L, N, E) letters and will be completed automatically. Continue?";
            public const string AcceptButton = "YES";
            public const string CancelButton = "NO";
        }

        public class Facebook
        {
            public const string LogoutSuccessTitle = "Logout Success";
            public const string LogoutSuccessBody = "You have successfully logged out of Facebook.";
            public const string LoginFailBody = "Unable to login to Facebook. It may be unavailable at this time.";
            /// <summary>
            /// Takes two arguments, placed on the line after You earned.
            /// </summary>
            public const string LoginSuccessRewardFormat = "You earned\n{0} {1}";
            public const string LoginSuccessRewardTitle = "Success!";
            public const string RequestFailBody = "Unable to connect to Facebook. It may be unavailable at this time.";
            public const string AcceptButtonText = "CLAIM";
        }

        public class NetworkErrorText
        {
            public const string NetworkErrorHeader = "Connection Error";
            public const string NoInternet = "Could not connect to the internet. Please check your connection.";
            public const string ShowError = "Could not access the server to create a show.";
            public const string CantSendMessage = "Can't send message. Please check your connection and try again.";
            public const string ShowEndError = "Could not connect to the server.";
            public const string TryAgainButton = "TRY AGAIN";
            public const string GiveUpButton = "GIVE UP";
            public const string CancelButton = "CANCEL";
            public const string LoginError = "Could not login. Please check your connection and try again.";
            public const string GenericNetwork = "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.";
            public const string UserCancelled = "Login Cancelled";
            public const string UserLoginError = "Login was cancelled. Please try again.";
            public const string LoginFailedOrUserCancelledError = "Login failed.";
            public const string FacebookError = "Facebook Error";
            /// <summary>
            /// One argument, the error text, placed between the fixed lines.
            /// </summary>
            public const string FacebookErrorFormat = "Facebook's service has returned the following error:\n{0}\n\nPlease contact Facebook for assistance.";
            public const string PrizeMayBeLost = "If you do not finish this game, the prize you earned may be lost due to network difficulties.";
            /// <summary>
            /// Takes three arguments in order: message, error code and status code. The
            /// ProgressWarning variant uses the same three arguments with a warning between the
            /// message and the codes.
            /// </summary>
            public const string GenericNetworkWithCodeFormat = "{0}\nError code: {1}   Status code: {2}";
            public const string GenericNetworkWithCodeFormatProgressWarning = "{0}\nIf you don't have internet access at this time, you may lose some game progress.\n\nError code: {1}   Status code: {2}";
        }

        public class UserErrorText
        {
            public const string UserNameErrorHeader = "Username Error";
            public const string InvalidUsername = "That username is not allowed.";
        }

        public class EmailErrorText
        {
            public const string EmailErrorHeader = "Email Error";
            public const string InvalidEmail = "That Email address is invalid.";
            public const string EmailInUse = "That Email is not allowed.";
        }

        public class OutOfItem
        {
            public const string TicketsHeader = "OUT OF TICKETS";
            public const string DiamondsHeader = "OUT OF DIAMONDS";
            public const string DollarsHeader = "OUT OF DOLLARS";
            /// <summary>
            /// DefaultHeader and DefaultBody end with a space so an item name can be appended. The
            /// named headers cover tickets, diamonds and dollars.
            /// </summary>
            public const string DefaultHeader = "OUT OF ";
            public const string TicketsBody = "You're out of tickets!";
            public const string DiamondsBody = "Be a Wheel Champion\nand get some Diamonds!";
            public const string DollarsBody = "You don't have enough dollars for that!";
            public const string DefaultBody = "Not Enough ";
            public const string AcceptButtonLabel = "BUY NOW";
            /// <summary>
            /// Takes three arguments in order, filled into the BUY, quantity-position and FOR
            /// slots.
            /// </summary>
            public const string FormattedBuyButtonLabel = "BUY {0} {1} FOR {2}";
            public const string CancelButtonLabel = "NO THANKS";
        }

        public class Purchase
        {
            public const string DefaultPurchaseErrorTitle = "Purchase Error";
            /// <summary>
            /// DefaultPurchaseErrorBody and PurchaseFailed hold the same text.
            /// </summary>
            public const string DefaultPurchaseErrorBody = "Purchase Failed.";
            public const string PurchaseCancelled = "Purchase Cancelled.";
            public const string PurchaseFailed = "Purchase Failed.";
            public const string PurchaseDeferred = "Purchase Deferred.";
            public const string PurchaseNotSupported = "Purchasing not supported on this device. Please check your Store settings";
            public const string PurchasePending = "Another purchase is in progress.";
        }

        public class OnReturnLogin
        {
            /// <summary>
            /// The title is an empty string. FormattedBody takes one argument.
            /// </summary>
            public const string Title = "";
            public const string FormattedBody = "Welcome Back {0}!";
        }

        public class DeepLinkReceived
        {
            /// <summary>
            /// One argument, inserted into the title.
            /// </summary>
            public const string FormattedTitleInShow = "We cannot open {0} during the show.";
            public const string Body = "Tap OK to continue progress.";
        }

        public class UserBlocked
        {
            public const string Header = "USER BLOCKED";
            public const string Body = "You can't interact with a blocked player.";
        }

        public class Logout
        {
            public const string Title = "LOGGING OUT";
            public const string FormattedBody = "Are you sure you want to log out of {0}?";
            public const string AcceptButtonText = "YES";
            public const string CancelButtonText = "NO";
        }

        /// <summary>
        /// Inside AlertUISettings the name AccountType resolves to this nested class, not to the
        /// imported enum, which is why the enum is written with its full namespace.
        /// </summary>
        public class AccountType
        {
            public const string Google = "Google Play";
            public const string Facebook = "Facebook";
            public const string GameCenter = "Game Center";
            public const string GameCircle = "Game Circle";
            public const string Email = "Email";
            public const string Default = "New Account";

            /// <summary>
            /// GooglePlay, Facebook, GameCenter and Email each map to their own label. Guest and
            /// any other value fall to Default, so an unlisted enum value shows New Account.
            /// </summary>
            public static string GetAccountTypeDisplayText(MeldeVex.Client.Assets.Scripts.Services.Users.AccountType accountType)
            {
                switch (accountType)
                {
                    case MeldeVex.Client.Assets.Scripts.Services.Users.AccountType.GooglePlay:
                        return AlertUISettings.AccountType.Google;
                    case MeldeVex.Client.Assets.Scripts.Services.Users.AccountType.Facebook:
                        return AlertUISettings.AccountType.Facebook;
                    case MeldeVex.Client.Assets.Scripts.Services.Users.AccountType.GameCenter:
                        return AlertUISettings.AccountType.GameCenter;
                    case MeldeVex.Client.Assets.Scripts.Services.Users.AccountType.Email:
                        return AlertUISettings.AccountType.Email;
                    case MeldeVex.Client.Assets.Scripts.Services.Users.AccountType.Guest:
                    default:
                        return AlertUISettings.AccountType.Default;
                }
            }
        }

        public class EventLobbyPrompt
        {
            public const string Title = "Event Lobby";
            public const string Body = "Check out what's happening in MeldeVex today.";
            public const string AcceptButtonText = "YES";
            public const string CancelButtonText = "NO";
        }

        public class WTLSeasonEnded
        {
            public const string Title = "Season Ended";
            public const string Body = "Return to world map";
        }

        public class WTLLeagueUpdated
        {
            public const string Title = "League updated";
            public const string Body = "Return to world map";
        }

        public class OfferwallRewardsPrompt
        {
            /// <summary>
            /// ItemFormat joins two arguments with a space. BodyFormat takes one argument.
            /// </summary>
            public const string ItemFormat = "{0} {1}";
            public const string BodyFormat = "You received {0} for the Offers you completed!";
            public const string AcceptButtonText = "CLAIM!";
        }

        public class DeclineFriendRequestPrompt
        {
            public const string HeaderText = "DECLINE FRIENDSHIP";
            public const string BodyText = "Are you sure?";
            public const string AcceptButtonText = "YES";
            public const string CancelButtonText = "NO";
        }

        public class DuplicatedFriendRequestPrompt
        {
            public const string HeaderText = "DUPLICATED FRIEND REQUEST";
            /// <summary>
            /// One argument, inserted after the word to.
            /// </summary>
            public const string BodyTextFormat = "You have already sent a friend request to {0}";
        }

        public class GiftAllConfirmation
        {
            public const string HeaderText = "GIFTS SENT!";
            public const string BodyText = "Gifts have been sent to all of your friends.\nCome back soon to send more gifts!";
        }

        public class LocalUserCannotAddMoreFriendsPrompt
        {
            public const string HeaderText = "MAXIMUM FRIENDS";
            public const string BodyText = "You already have the maximum amount of friends. To add this Player as a Friend you need to remove another Friend.";
        }

        public class AlreadyFriendsPrompt
        {
            public const string HeaderText = "ALREADY FRIENDS";
            public const string BodyText = "You are already friends!";
        }

        public class RemoveOrBlockFriendPrompt
        {
            /// <summary>
            /// Each of the three formats takes one argument, placed where {0} appears.
            /// </summary>
            public const string BlockFriendConfirmationTextFormat = "Blocking {0} will prevent them from sending you messages, friend requests or Head to Head challenges.";
            public const string RemoveFriendConfirmationTextFormat = "Are you sure you want to remove {0} from your friends list?";
            public const string BlockFriendDoubleConfirmationTextFormat = "Are you sure you want to block {0}?";
            public const string BlockOrRemoveFriendHeader = "Are you sure?";
            public const string BlockPlayerHeader = "Block player";
            public const string AcceptButtonText = "CONFIRM";
            public const string CancelButtonText = "CANCEL";
        }

        /// <summary>
        /// The last three groups are static classes, unlike the groups above.
        /// </summary>
        public static class AccountRecoveryDialog
        {
            public const string HeaderText = "Switch Accounts?";
            public const string BodyText = "Are you sure you want to permanently abandon the current account and switch to the new one provided by customer service?";
        }

        public static class AccountRecoveryErrorPrompt
        {
            /// <summary>
            /// Body text only; these account recovery groups define no header or button texts of
            /// their own.
            /// </summary>
            public const string BodyText = "Something went wrong while attempting to recovery your account. Try again later. If the problem persists contact customer support for a new link.";
        }

        public static class AccountRecoveryExpiredPrompt
        {
            public const string BodyText = "The account recovery link is expired or invalid. Please contact customer support for a new one.";
        }
    }
}
