/*
 * Dispatches deep-link URIs to handler methods and reports through a callback whether each link
 * could be acted on. DeepLinkActionDictionary maps each known link URI to a DeepLinkAction that
 * wraps one of the private handlers. Most handlers first call TryGetQueries, which parses the
 * incoming query string and checks it against the parameter spec that
 * DeepLinks.DeepLinkQueryDictionary holds for that link. They then drive shared singletons such as
 * GameManager, UIService and the various services. Many handlers move their work to the end of the
 * next frame through GameManager, and every path ends by handing true or false to onComplete via
 * CoEx.SafeCall.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RestSharp.Contrib;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.DeepLink;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;


namespace MeldeVex.Client.Assets.Scripts.Components.DeepLink
{
    /// <summary>
    /// Every handler has the shape (Uri, Action&lt;bool&gt;), which is what DeepLinkAction wraps. A
    /// new handler should report exactly once on every path, including inside asynchronous and
    /// deferred callbacks. Otherwise whoever waits on onComplete never hears back.
    /// </summary>
    public static class DeepLinkActionFactory
    {
        #region (constructor)

        /// <summary>
        /// Lookup table from link URI to action. Only RecoverAccount sets RequiresAuthentication to
        /// false; every other entry keeps DeepLinkAction's default. The optional string argument
        /// repeats names that this file also passes to GameManager.RequestState, such as
        /// "EventLobby", "CraftingMenu" and "PuzzleShareMenu". FindSharedPuzzle is registered under
        /// two keys, but the handler always validates against the FindSharedPuzzle spec, so both
        /// URIs are checked against the same required parameters.
        /// </summary>
        public static readonly Dictionary<Uri, DeepLinkAction> DeepLinkActionDictionary = new Dictionary<Uri, DeepLinkAction>
        {
            {DeepLinks.OpenStore, new DeepLinkAction(OpenStore)},
            {DeepLinks.Purchase, new DeepLinkAction(ProcessPurchase)},
            {DeepLinks.PurchaseInStoreFront, new DeepLinkAction(ProcessPurchaseInStoreFront)},
            {DeepLinks.OpenCraftingGachaStore, new DeepLinkAction(OpenCraftingGachaStore)},
            {DeepLinks.RecoverAccount, new DeepLinkAction(RecoverAccount) {RequiresAuthentication = false}},
            {DeepLinks.Worldtour, new DeepLinkAction(WorldTour, "WorldTourMenu")},
            {DeepLinks.StartWorldtourShow, new DeepLinkAction(WorldTourShow)},
            {DeepLinks.OpenCollectibleScreen, new DeepLinkAction(OpenCollectibleScreen)},
            {DeepLinks.OpenSocial, new DeepLinkAction(OpenSocial, "SocialChallengeMenu")},
            {DeepLinks.OpenChallenge, new DeepLinkAction(OpenChallenge, "SocialChallengeMenu")},
            {DeepLinks.StartChallenge, new DeepLinkAction(StartChallenge, "SocialChallengeShow")},
            {DeepLinks.OpenTournamentMenu, new DeepLinkAction(OpenTournamentMenu, "TournamentMenu")},
            {DeepLinks.OpenFastTournamentMenu, new DeepLinkAction(OpenFastTournamentMenu, "TournamentMenu")},
            {DeepLinks.EnterTournament, new DeepLinkAction(EnterTournament, "Tournament")},
            {DeepLinks.OpenPlayerProfile, new DeepLinkAction(OpenPlayerProfile)},
            {DeepLinks.OpenAchievement, new DeepLinkAction(OpenAchievement, "WorldTourMenu")},
            {DeepLinks.OpenWorldTourLeaderboard, new DeepLinkAction(OpenWorldTourLeaderboard)},
            {DeepLinks.ShowIncentAds, new DeepLinkAction(ShowIncentAds)},
            {DeepLinks.ShowOfferwall, new DeepLinkAction(ShowOfferwall)},
            {DeepLinks.OpenEventLobby, new DeepLinkAction(OpenEventLobby)},
            {DeepLinks.OpenEventLobbyResultsScreen, new DeepLinkAction(OpenEventLobbyResultsScreen, "EventLobby")},
            {DeepLinks.OpenSpecialDestinationMenu, new DeepLinkAction(OpenSpecialDestinationMenu, "SpecialDestinationMenu")},
            {DeepLinks.OpenEmailUpdate, new DeepLinkAction(OpenEmailUpdate)},
            {DeepLinks.OpenPuzzleShare, new DeepLinkAction(OpenPuzzleShare)},
            {DeepLinks.OpenCraftingMenu, new DeepLinkAction(OpenCraftingMenu, "CraftingMenu")},
            {DeepLinks.OpenChat, new DeepLinkAction(OpenChat)},
            {DeepLinks.OpenSocialSuite, new DeepLinkAction(OpenSocialSuite, "SocialLandingMenu")},
            {DeepLinks.OpenFriendList, new DeepLinkAction(OpenFriendList, "SocialLandingMenu")},
            {DeepLinks.OpenInbox, new DeepLinkAction(OpenInbox)},
            {DeepLinks.FacebookConnect, new DeepLinkAction(FacebookConnect)},
            {DeepLinks.FindSharedPuzzle, new DeepLinkAction(FindSharedPuzzle, "PuzzleShareMenu")},
            {DeepLinks.FindSharedPuzzleFBApp, new DeepLinkAction(FindSharedPuzzle, "PuzzleShareMenu")},
            {DeepLinks.RateApp, new DeepLinkAction(RateApp)},
            {DeepLinks.PushPermissionPrompt, new DeepLinkAction(PushPermissionPrompt)},
            {DeepLinks.OpenSettings, new DeepLinkAction(OpenSettings)},
            {DeepLinks.OpenUrl, new DeepLinkAction(OpenUrl)},
            {DeepLinks.SetTag, new DeepLinkAction(SetTag)},
            {DeepLinks.OpenOsAppNotificationSettings, new DeepLinkAction(OpenOsAppNotificationsSettings)}
        };

        #endregion

        #region (private methods)

        /// <summary>
        /// Fails only when a required query parameter is missing. Once the spec passes, the
        /// commodity value only picks between two screens and true is always reported.
        /// </summary>
        private static void OpenStore(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.OpenStore];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                // The comparison with the lowercased literal is exact and case-sensitive. A
                // commodity of "energy" shows the out-of-ticket popup, while "Energy" or a missing
                // value (null) falls through to the Diamonds tab of the store.
                var commodity = queries[DeepLinks.QueryKeys.Commodity];

                // We have a special popup for running out of tickets instead of going to the store
                if (commodity == "Energy".ToLower())
                {
					UIService.Instance.ShowOutOfTicketPopup();
                }
                else
                {
                    UIService.Instance.OpenStore(StoreEnterInfo.StoreEnterContext.EventLobby,
                        StoreSettings.StoreTabCategory.Diamonds);
                }
                
                CoEx.SafeCall(onComplete, true);
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }
        }
        
        /// <summary>
        /// Looks up a store listing by name from the query and buys it only if the listing exists
        /// and CanBePurchased. True is reported as soon as Purchase returns; no purchase result is
        /// awaited here. A missing parameter, an unknown name or a listing that cannot be bought
        /// all fall through to the single false at the end.
        /// </summary>
        private static void ProcessPurchase(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.Purchase];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                var storeListingName = queries[DeepLinks.QueryKeys.StoreListingName];
                StoreListingSku storeListingSku = PurchaseService.Instance.FindStoreListing(storeListingName);

                if (storeListingSku != null && storeListingSku.CanBePurchased)
                {
                    PurchaseService.Instance.Purchase(storeListingSku);
                    CoEx.SafeCall(onComplete, true);
                    return;
                }
            }
            
            CoEx.SafeCall(onComplete, false);
        }
        
        /// <summary>
        /// Same flow as ProcessPurchase, except the listing is found by a store-front context plus
        /// a listing name, both taken from the query.
        /// </summary>
        private static void ProcessPurchaseInStoreFront(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.PurchaseInStoreFront];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                var storeFrontContext = queries[DeepLinks.QueryKeys.StoreFrontContext];
                var storeFrontStoreListingName = queries[DeepLinks.QueryKeys.StoreFrontStoreListingName];
                StoreListingSku storeListingSku = PurchaseService.Instance.FindStoreFrontStoreListing(storeFrontContext, storeFrontStoreListingName);

                if (storeListingSku != null && storeListingSku.CanBePurchased)
                {
                    PurchaseService.Instance.Purchase(storeListingSku);
                    CoEx.SafeCall(onComplete, true);
                    return;
                }
            }
            
            CoEx.SafeCall(onComplete, false);
        }
        
        /// <summary>
        /// Reads no query parameters. It opens the store on the Gachas tab one frame later and
        /// always reports true.
        /// </summary>
        private static void OpenCraftingGachaStore(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                StoreManager.Instance.OpenStore(StoreEnterInfo.StoreEnterContext.DeepLink,
                    StoreSettings.StoreTabCategory.Gachas);
                CoEx.SafeCall(onComplete, true);
            });
        }

        /// <summary>
        /// Asks the player to confirm before switching accounts, because accepting abandons the
        /// current account. The secret is read from the captured query collection only when Accept
        /// is pressed. Dismissing the alert reports false and leaves the account untouched.
        /// Completion is therefore reported only after the alert callback runs, not when this
        /// method returns.
        /// </summary>
        private static void RecoverAccount(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.RecoverAccount];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                AlertModel alertModel = new AlertModel(AlertType.Decision, "Switch Accounts?",
                    "Are you sure you want to permanently abandon the current account and switch to " +
                    "the new one provided by customer service?")
                {
                    ViewResourceName = "DefaultAlertView",
                    DismissButtonText = "CANCEL",
                    AcceptButtonText = "OK"
                };

                AlertService.Instance.AlertUser(alertModel, response =>
                {
                    if (response.ButtonTypePressed == AlertButtonType.Accept)
                    {
                        var secret = queries[DeepLinks.QueryKeys.Secret];
                        UserService.Instance.RecoverAccount(secret);
                        CoEx.SafeCall(onComplete, true);
                    }
                    else
                    {
                        CoEx.SafeCall(onComplete, false);
                    }
                });
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }
        }

        /// <summary>
        /// Returns to the home screen first and does the rest in continueCallback once ReturnToHome
        /// calls it. Reaching home counts as success, so a missing or non-numeric location key
        /// still reports true. Only a valid integer key adds a scroll to that location, deferred by
        /// a frame, and completion then waits until after the scroll call.
        /// </summary>
        private static void WorldTour(Uri uri, Action<bool> onComplete = null)
        {
            var gameManager = GameManager.Instance;

            // Special callback that defers to the end of the frame
            Action continueCallback = () =>
            {
                var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.Worldtour];
                NameValueCollection queries;
                if (TryGetQueries(uri, dlink, out queries))
                {
                    int locationKeyId;
                    if (TryParseInt(queries[DeepLinks.QueryKeys.LocationKey], out locationKeyId))
                    {
                        DeferToEndOfNextFrame(() =>
                            {
                                GameManager.Instance.ScrollToLocationFromDeepLink(locationKeyId);
                                CoEx.SafeCall(onComplete, true);
                            });
                    }
                    else
                    {
                        CoEx.SafeCall(onComplete, true);
                    }
                }
                else
                {
                    CoEx.SafeCall(onComplete, true);
                }
            };

            gameManager.ReturnToHome(false, null, continueCallback);
        }
        
        /// <summary>
        /// Starts a world tour show for the local player's current location. It reports true
        /// regardless of what TryCreateWorldTourShow does, since its result is not read.
        /// </summary>
        private static void WorldTourShow(Uri uri, Action<bool> onComplete = null)
        {
            var activeLocation = PlayerProfileService.Instance.GetLocationForLocalPlayer();
            GameManager.Instance.TryCreateWorldTourShow(activeLocation);
            CoEx.SafeCall(onComplete, true);
        }
        
        /// <summary>
        /// Resolves the local player's current location, fetches its inventory location info by key
        /// and opens the collectibles screen for it. No query parameters are read.
        /// </summary>
        private static void OpenCollectibleScreen(Uri uri, Action<bool> onComplete = null)
        {
            var activeLocation = PlayerProfileService.Instance.GetLocationForLocalPlayer();
            var locationInfo = InventoryManager.Instance.GetLocationInfo(activeLocation.Key);
            RewardService.Instance.OpenCollectiblesScreen(locationInfo);
            CoEx.SafeCall(onComplete, true);
        }
        
        /// <summary>
        /// Opens the social challenge games list one frame later, tagged with the deep-link
        /// analytics context. It always reports true.
        /// </summary>
        private static void OpenSocial(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DeepLink);
                CoEx.SafeCall(onComplete, true);
            });
        }
        
        /// <summary>
        /// The accessibility check runs inside the deferred closure, so it sees the state at the
        /// end of the next frame. When friend games are reachable, all child views are closed
        /// before the games list is shown, so the list is not buried under open popups.
        /// </summary>
        private static void OpenChallenge(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                if (!SocialChallengeGamesService.Instance.IsFriendGameAccessible)
                {
                    CoEx.SafeCall(onComplete, false);
                }
                else
                {
                    UIService.Instance.CloseAllChildViews();
                    GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DeepLink);
                    CoEx.SafeCall(onComplete, true);
                }
            });
        }

        /// <summary>
        /// Builds a game-create request from the query and lets the request's own IsValid check
        /// decide whether it is complete, so this method does no field checks of its own. A missing
        /// or non-integer context leaves StartContext as the new request sets it. An integer
        /// context is cast to StartContext without a range check. Opponent name and user id are
        /// copied only for the Username context, and an empty name is skipped.
        /// </summary>
        private static void StartChallenge(Uri uri, Action<bool> onComplete = null)
        {
            if (!SocialChallengeGamesService.Instance.IsFriendGameAccessible)
            {
                CoEx.SafeCall(onComplete, false);
                return;
            }

            var tempChallengeStartRequest = new TurnBasedGameCreateRequest();
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.StartChallenge];
            NameValueCollection queries;
            // A query that fails the spec is not an early exit here. The still-empty request goes
            // to IsValid, which decides the result.
            if (TryGetQueries(uri, dlink, out queries))
            {
                int context;
                if (TryParseInt(queries[DeepLinks.QueryKeys.Context], out context))
                {
                    tempChallengeStartRequest.StartContext = (StartContext) context;
                }

                if (tempChallengeStartRequest.StartContext == StartContext.Username)
                {
                    var opponentName = queries[DeepLinks.QueryKeys.OpponentName];
                    if (!string.IsNullOrEmpty(opponentName))
                    {
                        tempChallengeStartRequest.OpponentName = opponentName;
                    }

                    int opponentUserId;
                    if (TryParseInt(queries[DeepLinks.QueryKeys.OpponentUserId], out opponentUserId))
                    {
                        tempChallengeStartRequest.OpponentUserId = opponentUserId;
                    }
                }
            }

            if (tempChallengeStartRequest.IsValid().IsValid)
            {
                // Random matchmaking is tracked as MatchMe; every other start context, including
                // Username, is tracked as Invite.
                var startContext = tempChallengeStartRequest.StartContext == StartContext.Random
                    ? AnalyticsStartContext.MatchMe
                    : AnalyticsStartContext.Invite;
                
                // Success is reported only after the server returns a game and the show has been
                // created on a later frame. A null game reports false.
                SocialChallengeGamesService.Instance.CreateGame(tempChallengeStartRequest, startContext, game =>
                {
                    if (game != null)
                    {
                        DeferToEndOfNextFrame(() =>
                        {
                            GameManager.Instance.CreateSocialChallengeShow(game);
                            CoEx.SafeCall(onComplete, true);
                        });
                    }
                    else
                    {
                        CoEx.SafeCall(onComplete, false);
                    }
                });
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }
        }
        
        /// <summary>
        /// Needs an integer hub parameter, which is cast to TournamentType, and fails immediately
        /// without one. It refreshes tournament state behind a spinner and then opens the first
        /// active tournament of that type. If none is active, it opens the event lobby's tournament
        /// view instead, and it reports true in both cases.
        /// </summary>
        private static void OpenTournamentMenu(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.OpenTournamentMenu];
            NameValueCollection queries;
            if (!TryGetQueries(uri, dlink, out queries))
            {
                CoEx.SafeCall(onComplete, false);
                return;
            }

            int hub;
            if (!TryParseInt(queries[DeepLinks.QueryKeys.Hub], out hub))
            {
                CoEx.SafeCall(onComplete, false);
                return;
            }

            // Show our loading spinner so they know something is happening.
            UIService.Instance.ShowActivityIndicator("Loading Tournament", true);
            TournamentService.Instance.RefreshTournamentStateIfNeeded(false, error =>
            {
                // The spinner is hidden and the lookup runs whatever the refresh's error argument
                // holds. The lookup happens before the deferral, so the tournament chosen reflects
                // the state at refresh completion.
                UIService.Instance.HideActivityIndicator();
                var firstAvailableTournamentForType = TournamentService.Instance.GetFirstActiveTournamentForType((TournamentType)hub);
                DeferToEndOfNextFrame( () =>
                {                   
                    if(firstAvailableTournamentForType != null)
                    {
                        GameManager.Instance.BeginTournamentMenuFromDeepLink(firstAvailableTournamentForType.Id, null);
                    }
                    else
                    {
                        GameManager.Instance.BeginEventLobbyForTournamentMenu();
                    }
                    CoEx.SafeCall(onComplete, true);
                });
            });
        }
           
        /// <summary>
        /// Requests the "EventLobby" state right away, with no frame deferral, and reports true
        /// without waiting for the state change.
        /// </summary>
        private static void OpenEventLobby(Uri uri, Action<bool> onComplete = null)
        {
            GameManager.Instance.RequestState("EventLobby");
            CoEx.SafeCall(onComplete, true);
        }
        
        /// <summary>
        /// Opens the event lobby on its results screen. No parameters are read, so it always
        /// reports true.
        /// </summary>
        private static void OpenEventLobbyResultsScreen(Uri uri, Action<bool> onComplete = null)
        {
            GameManager.Instance.BeginEventLobbyForResultsScreen();
            CoEx.SafeCall(onComplete, true);
        }

        /// <summary>
        /// Requires an integer tier id and opens the tournament menu by tier, passing null for the
        /// tournament id. That is the reverse of OpenTournamentMenu, which passes an id and a null
        /// second argument.
        /// </summary>
        private static void OpenFastTournamentMenu(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.OpenFastTournamentMenu];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                int tierId;
                if (TryParseInt(queries[DeepLinks.QueryKeys.TierId], out tierId))
                {
                    DeferToEndOfNextFrame(() =>
                    {
                        GameManager.Instance.BeginTournamentMenuFromDeepLink(null, tierId);
                        CoEx.SafeCall(onComplete, true);
                    });
                }
                else
                {
                    CoEx.SafeCall(onComplete, false);
                }
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }
        }
        
        /// <summary>
        /// Public pre-check that parses the same hub parameter as OpenTournamentMenu. It asks
        /// whether an active tournament of that type exists using current cached state, with no
        /// refresh. It returns false for a failed spec, a non-integer hub or no active tournament.
        /// </summary>
        public static bool TournamentExists(Uri uri)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.OpenTournamentMenu];
            NameValueCollection queries;
            int hub;
            if (TryGetQueries(uri, dlink, out queries) && TryParseInt(queries[DeepLinks.QueryKeys.Hub], out hub))
            {
                var firstAvailableTournamentForType = TournamentService.Instance.GetFirstActiveTournamentForType((TournamentType)hub);

                if (firstAvailableTournamentForType != null)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Parses an integer tournament type and hands off to EnterTournamentInternal. Any parse or
        /// spec failure reports false without contacting the tournament service.
        /// </summary>
        private static void EnterTournament(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.EnterTournament];
            NameValueCollection queries;

            if (TryGetQueries(uri, dlink, out queries))
            {
                int type;
                if (TryParseInt(queries[DeepLinks.QueryKeys.TournamentType], out type))
                {
                    EnterTournamentInternal((TournamentType)type, onComplete);
                }
                else
                {
                    CoEx.SafeCall(onComplete, false);
                }
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }
        }
        
        /// <summary>
        /// Fetches full details of the first active tournament of the given type, then purchases
        /// entry and enters the show on a later frame. The callback has three outcomes. An error
        /// raises a NetworkRequestFailEvent so shared failure handling can react, and reports
        /// false. A response enters and reports true after the deferral. Both being null reports
        /// false with no event.
        /// </summary>
        private static void EnterTournamentInternal(TournamentType type, Action<bool> onComplete = null)
        {
            var firstAvailableTournamentForType = TournamentService.Instance.GetFirstActiveTournamentForType(type);
            
            if (firstAvailableTournamentForType == null)
            {
                CoEx.SafeCall(onComplete, false);
                return;
            }
            
            TournamentService.Instance.GetTournament(firstAvailableTournamentForType.Id, (response, error) =>
            {
                if (error != null)
                {
                    DomainEvents.Raise(new NetworkRequestFailEvent(error));
                    CoEx.SafeCall(onComplete, false);
                }
                else if (response != null)
                {
                    DeferToEndOfNextFrame(() =>
                    {
                        TournamentService.Instance.PurchaseAndEnterTournamentShow(response);
                        CoEx.SafeCall(onComplete, true);
                    });
                }
                else
                {
                    CoEx.SafeCall(onComplete, false);
                }
            });
        }
        
        /// <summary>
        /// A missing or non-numeric user id does not fail the link. It falls back to the device
        /// user's own id, so, for example, a user id of "abc" opens the local player's profile.
        /// Only a query that fails the spec reports false.
        /// </summary>
        private static void OpenPlayerProfile(Uri uri, Action<bool> onComplete = null)
        {
            var dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.OpenPlayerProfile];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                int userId;
                if (!TryParseInt(queries[DeepLinks.QueryKeys.UserId], out userId))
                {
                    userId = UserService.Instance.DeviceUserDtoId;
                }

                PlayerProfileManager.Instance.OpenPlayerProfile(userId, PlayerProfileInfo.OpenContext.DeepLink, false);
                CoEx.SafeCall(onComplete, true);
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }
        }
        
        /// <summary>
        /// Opens the email update screen directly and always reports true.
        /// </summary>
        private static void OpenEmailUpdate(Uri uri, Action<bool> onComplete = null)
        {
            PlayerProfileManager.Instance.OpenEmailUpdate();
            CoEx.SafeCall(onComplete, true);
        }
        
        /// <summary>
        /// Starts the achievements menu immediately and always reports true; the dictionary entry
        /// pairs it with "WorldTourMenu".
        /// </summary>
        private static void OpenAchievement(Uri uri, Action<bool> onComplete = null)
        {
            GameManager.Instance.StartAchievementsMenu();
            CoEx.SafeCall(onComplete, true);
        }

        /// <summary>
        /// Records the deep link as the connect context before login, so analytics raised during
        /// the login flow can attribute it. The spinner is hidden in the callback before errors are
        /// handled. Success means only that error is null; whether accounts were switched does not
        /// affect the result.
        /// </summary>
        private static void FacebookConnect(Uri uri, Action<bool> onComplete = null)
        {
            AnalyticsService.Instance.LastFacebookConnectContext = ConnectionInfo.FacebookConnectContext.DeepLink;
            UIService.Instance.ShowActivityIndicator("Logging You In", true);
            FacebookService.Instance.LoginWithFacebook((error, switchedAccounts) =>
            {
                UIService.Instance.HideActivityIndicator();
                error.HandleStandardFacebookErrors();
                CoEx.SafeCall(onComplete, error == null);
            });
        }
        
        /// <summary>
        /// Opens the world tour leaderboards one frame later and always reports true.
        /// </summary>
        private static void OpenWorldTourLeaderboard(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                GameManager.Instance.StartWorldTourLeaderboardsMenu();
                CoEx.SafeCall(onComplete, true);
            });
        }
        
        /// <summary>
        /// Requests the "SpecialDestinationMenu" state one frame later and always reports true.
        /// </summary>
        private static void OpenSpecialDestinationMenu(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                GameManager.Instance.RequestState("SpecialDestinationMenu");
                CoEx.SafeCall(onComplete, true);
            });
        }
        
        /// <summary>
        /// Starts an incentivized video that rewards a commodity, placed as the world map and
        /// tagged as coming from a deep link. True is reported once the call is made, not when the
        /// video ends.
        /// </summary>
        private static void ShowIncentAds(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                AdsService.Instance.StartIncentVideoAndRewardCommodity(
                    AdInfo.AdLocation.DeepLink, IncentivizedVideoPlacement.worldmap);
                CoEx.SafeCall(onComplete, true);
            });
        }
        
        /// <summary>
        /// Shows the offer wall through its prompt variant one frame later. True is reported as
        /// soon as the call returns.
        /// </summary>
        private static void ShowOfferwall(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                AdsService.Instance.ShowOfferWallWithPatPrompt(AdInfo.AdLocation.DeepLink);
                CoEx.SafeCall(onComplete, true);
            });
        }
        
        /// <summary>
        /// Requests the "PuzzleShareMenu" state one frame later. It reads no share id, unlike
        /// FindSharedPuzzle.
        /// </summary>
        private static void OpenPuzzleShare(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                GameManager.Instance.RequestState("PuzzleShareMenu");
                CoEx.SafeCall(onComplete, true);
            });
        }

        /// <summary>
        /// Requests the "CraftingMenu" state one frame later and always reports true.
        /// </summary>
        private static void OpenCraftingMenu(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                GameManager.Instance.RequestState("CraftingMenu");
                CoEx.SafeCall(onComplete, true);
            });
        }

        /// <summary>
        /// Needs both a numeric recipient id and a non-empty display name, or it reports false.
        /// With no chat open, the chat opens at once. If a chat with another user is open, it is
        /// closed and the new chat opens from CloseChat's callback. If a chat with the same
        /// recipient is already open, nothing changes, and that still reports true.
        /// </summary>
        private static void OpenChat(Uri uri, Action<bool> onComplete = null)
        {
            DeepLink dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.OpenChat];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                // The zero is overwritten by TryParseInt, which sets the out value to 0 whenever
                // parsing fails.
                var recipientUserId = 0;
                var recipientDisplayName = queries[DeepLinks.QueryKeys.RecipientDisplayName];
                if (TryParseInt(queries[DeepLinks.QueryKeys.RecipientUserId], out recipientUserId) && 
                    !string.IsNullOrEmpty(recipientDisplayName))
                {
                    Action openChat = () =>
                    {
                        MessageService.Instance.OpenChatWithUser(recipientUserId, recipientDisplayName);
                    };
                    
                    if (MessageService.Instance.IsChatOpened())
                    {
                        if (!MessageService.Instance.IsChatOpened(recipientUserId))
                        {
                            WoFDebug.Log("[DEEPLINK] Switching chat due to a different recipient.");
                            MessageService.Instance.CloseChat(openChat);
                        }
                    }
                    else
                    {
                        openChat.Invoke();
                    }
                    
                    CoEx.SafeCall(onComplete, true);
                    return;
                }
            }
            
            CoEx.SafeCall(onComplete, false);
        }

        /// <summary>
        /// If the social landing menu is already showing, only its current page is dismissed.
        /// Otherwise child views are closed first, so the menu is entered from a clean stack.
        /// </summary>
        private static void OpenSocialSuite(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                if (GameManager.Instance.IsInSocialLandingMenu)
                {
                    GameManager.Instance.DismissSocialLandingMenuPage();
                }
                else
                {
                    UIService.Instance.CloseAllChildViews();
                    GameManager.Instance.EnterSocialLandingMenu(true);
                }
                
                CoEx.SafeCall(onComplete, true);
            });
        }
                
        /// <summary>
        /// Unlike OpenSocialSuite, both branches end by entering the Friends page. The branch only
        /// decides what is cleared first: the current landing page, or all child views.
        /// </summary>
        private static void OpenFriendList(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                if (GameManager.Instance.IsInSocialLandingMenu)
                {
                    GameManager.Instance.DismissSocialLandingMenuPage();
                }
                else
                {
                    UIService.Instance.CloseAllChildViews();
                }
                
                GameManager.Instance.EnterSocialLandingMenuPage(TargetSocialLandingMenuPage.Friends, true);
                CoEx.SafeCall(onComplete, true);
            });
        }

        /// <summary>
        /// Respects the player header: if the Inbox button is not Enabled in the current header
        /// state, the link reports false instead of opening the inbox behind the header's back. The
        /// check runs after the deferral, so it sees the header as of the end of the next frame.
        /// </summary>
        private static void OpenInbox(Uri uri, Action<bool> onComplete = null)
        {
            DeferToEndOfNextFrame(() =>
            {
                var headerConfig = UIService.Instance.CurrentPlayerHeaderState;
                var buttonState = headerConfig.GetButtonState(ButtonType.Inbox);
                if (buttonState != ButtonState.Enabled)
                {
                    CoEx.SafeCall(onComplete, false);
                    return;
                }
                
                UIService.Instance.CloseAllChildViews();
                InboxService.Instance.ShowInboxScreen(DepartureMethod.Unknown);
                CoEx.SafeCall(onComplete, true);
            });
        }        
        
        /// <summary>
        /// Opens a fixed store-listing URL through Unity and reports true without knowing whether
        /// the OS handled it.
        /// </summary>
        private static void RateApp(Uri uri, Action<bool> onComplete = null)
        {
			Application.OpenURL("market://details?id=com.cymetec.meldevex");
            CoEx.SafeCall(onComplete, true);
        }
        
        /// <summary>
        /// Shows the notification permission prompt and reports true without waiting for the
        /// player's answer.
        /// </summary>
        private static void PushPermissionPrompt(Uri uri, Action<bool> onComplete = null)
        {
            NotificationService.Instance.DisplayNotificationPrompt();
            CoEx.SafeCall(onComplete, true);
        }
        
        /// <summary>
        /// Builds and shows the settings menu immediately and always reports true.
        /// </summary>
        private static void OpenSettings(Uri uri, Action<bool> onComplete = null)
        {
            UIService.Instance.CreateAndShowSettingsMenu();
            CoEx.SafeCall(onComplete, true);
        }

        /// <summary>
        /// Opens the OS-level notification settings for the app through NotificationService and
        /// always reports true.
        /// </summary>
        private static void OpenOsAppNotificationsSettings(Uri uri, Action<bool> onComplete = null)
        {
            NotificationService.Instance.OpenAppNotificationsSettings();
            CoEx.SafeCall(onComplete, true);
        }

        /// <summary>
        /// The url parameter is URL-decoded once more before Unity's Application.OpenURL gets it. A
        /// spec failure reports false, and no URL is opened.
        /// </summary>
        private static void OpenUrl(Uri uri, Action<bool> onComplete = null)
        {
            DeepLink dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.OpenUrl];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                var url = queries[DeepLinks.QueryKeys.Url];
                Application.OpenURL(HttpUtility.UrlDecode(url));
                CoEx.SafeCall(onComplete, true);
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }            
        }
        
        /// <summary>
        /// Reports true whenever the query passes the SetTag spec and false otherwise.
        /// </summary>
        private static void SetTag(Uri uri, Action<bool> onComplete = null)
        {
            DeepLink dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.SetTag];
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                var tag = queries[DeepLinks.QueryKeys.Tag];
                CoEx.SafeCall(onComplete, true);
            }
            else
            {
                CoEx.SafeCall(onComplete, false);
            }
        }

        /// <summary>
        /// Never fails. A query that fails the spec leaves puzzleShareId null, and the analytics
        /// event and the puzzle share screen both receive that null id. The event is tracked before
        /// the screen opens, inside the same deferred closure.
        /// </summary>
        private static void FindSharedPuzzle(Uri uri, Action<bool> onComplete = null)
        {
            DeepLink dlink = DeepLinks.DeepLinkQueryDictionary[DeepLinks.FindSharedPuzzle];
            string puzzleShareId = null;
            NameValueCollection queries;
            if (TryGetQueries(uri, dlink, out queries))
            {
                puzzleShareId = queries[DeepLinks.QueryKeys.SharedPuzzleId];
            } 

            DeferToEndOfNextFrame(() =>
            {
                AnalyticsService.Instance.TrackPuzzleShareEvent(new PuzzleShareInfo (PuzzleShareInfo.ActionType.Play, PuzzleShareInfo.PageType.DeepLink, puzzleShareId, PuzzleShareInfo.SharingType.TextMessage));
                
                PuzzleShareManager.Instance.OpenPuzzleShareFromDeepLink(puzzleShareId);
                CoEx.SafeCall(onComplete, true);
            });
        }

        /// <summary>
        /// Always parses the query, even when validation fails, so the out collection is assigned
        /// on every path. Callers read it only after a true result. Extra parameters in the URI are
        /// kept but never rejected.
        /// </summary>
        private static bool TryGetQueries(Uri originUri, DeepLink deepLink, out NameValueCollection retCollection)
        {
            var requiredParameters = deepLink.QueryParameters;
            retCollection = HttpUtility.ParseQueryString(originUri.Query);

            return IsValid(retCollection, requiredParameters);
        }

        /// <summary>
        /// Thin wrapper over int.TryParse. Null, empty or non-numeric input returns false and sets
        /// result to 0.
        /// </summary>
        private static bool TryParseInt(string inputString, out int result)
        {
            return int.TryParse(inputString, out result);
        }

        /// <summary>
        /// Only entries whose value is true are required; false entries are optional and never
        /// checked. For example, with a spec of hub=true and extra=false, the query "?hub=2" passes
        /// and "?extra=1" fails. Presence of the key is all that counts, so "?hub=" passes here and
        /// leaves the integer parse to the caller.
        /// </summary>
        private static bool IsValid(NameValueCollection originQueries, Dictionary<string, bool> queryParameters)
        {
            foreach (var query in queryParameters)
            {
                if (query.Value && !originQueries.AllKeys.Contains(query.Key))
                {
                    return false;
                }
            }

            return true;
        }

        // Deep-link actions leave the current frame first: the game manager runs the closure at
        // the end of the next frame.
        private static void DeferToEndOfNextFrame(GameManager.DeferToEndOfFrameClosure lambda)
        {
            // Handlers that defer call onComplete inside the closure, so their completion is
            // reported only after the deferred work has run.
            GameManager.Instance.DeferToEndOfNextFrame(lambda);
        }

        #endregion
    }
}
