/*
 * Sends a friend invite and gives the user feedback for each outcome. If the local user is already
 * at the friend cap, it shows the max-friends prompt and reports CannotAcceptNewFriendsAtMax
 * without calling the service. Otherwise an activity indicator covers the request. On reply the
 * indicator is hidden; success shows a thumbs-up message, while a repeat request or a cap error
 * from the server shows its matching prompt, and any other error shows the generic network alert.
 * In every branch onComplete runs only after the shown message or prompt finishes, with null on
 * success and the error otherwise.
 */
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using static MeldeVex.Common.Constants.Errors;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Social;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class FriendsHelper
    {
        public static void InviteFriend(BasePlayer player, FriendRequestOrigin requestOrigin, SocialSuiteInfo.FriendContext requestContext, System.Action<Error> onComplete)
        {
            if (FriendsService.Instance.HasMaximumFriends())
            {
                FriendsService.Instance.ShowLocalUserHasMaxFriendsPrompt(() =>
                {
                    // The cap error is created locally here, because no request was sent.
                    onComplete(Social.CannotAcceptNewFriendsAtMax);

                });
                return;
            }

            UIService.Instance.ShowActivityIndicator("Loading", true, false);

            FriendsService.Instance.InviteFriend(player.UserId, requestOrigin, requestContext,error =>
                {
                    // Hidden before branching, so the indicator never stays up after a reply of
                    // any kind.
                    UIService.Instance.HideActivityIndicator();

                    //success
                    if (error == null)
                    {
                        PatSaysViewController.ShowPatSays(PatAssetHelper.PatSpriteType.ThumbsUp, "Friend request sent!", () => CoEx.SafeCall(onComplete, null));
                    }
                    else if (error.ErrorCode == Social.CannotRepeatFriendRequest.ErrorCode)
                    {
                        // Errors are matched by ErrorCode, not by reference.
                        AlertService.Instance.AlertUser(AlertType.Acknowledgment, "DUPLICATED FRIEND REQUEST", "You have already sent a friend request to {0}".FormatText(player.TruncatedDisplayName()), response =>
                            {
                                CoEx.SafeCall(onComplete, error);
                            });
                    }
                    else if (error.ErrorCode == Social.CannotAcceptNewFriendsAtMax.ErrorCode)
                    {
                        // Handles a cap error reported by the server even though the local check
                        // passed.
                        FriendsService.Instance.ShowLocalUserHasMaxFriendsPrompt(() =>
                        {
                            CoEx.SafeCall(onComplete, error);
                        });
                    }
                    else
                    {
                        AlertService.Instance.AlertGenericNetworkError(error, () =>
                        {
                            CoEx.SafeCall(onComplete, error);
                        });
                    }
                });

        } 
    }
}
