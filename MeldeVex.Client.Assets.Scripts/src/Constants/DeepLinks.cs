/*
 * Defines the app's deep link Uris under the wof scheme, grouped by host: store, account, game,
 * facebook, facebook_app and app. DeepLinkQueryDictionary pairs every one of them with a DeepLink
 * model that lists the query keys the link takes, each tagged with a boolean flag. The key strings
 * live in the nested QueryKeys class. FeatureDeepLinkDictionary turns a FeatureName string into
 * one of the same Uri instances, so the result can be used directly as a key into
 * DeepLinkQueryDictionary. UriKeys holds path segments and a query prefix to match against link
 * text, and InaccessibleAlertText holds alert messages, some of which take a level number.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants
{
    using System;
    using System.Collections.Generic;

    using Components.DeepLink;

    public static class DeepLinks
    {
        /// <summary>
        /// Deeplink for opening the store to diamonds tab.
        /// // Required query = "wof://store/open?commodity=SOFT"
        /// // Optional query = "wof://store/open?commodity=HARD"
        /// </summary>
        public static readonly Uri OpenStore = new Uri("wof://store/open");
        /// <summary>
        /// Takes the single query key storeListingName, flagged true.
        /// </summary>
        public static readonly Uri Purchase = new Uri("wof://store/listings");
        /// <summary>
        /// Takes two query keys, the store front context and the listing name, both flagged true.
        /// </summary>
        public static readonly Uri PurchaseInStoreFront = new Uri("wof://store/context");
        /// <summary>
        /// Takes no query keys, so its DeepLink uses the parameterless constructor.
        /// </summary>
        public static readonly Uri OpenCraftingGachaStore = new Uri("wof://store/gacha/open");

        /// <summary>
        /// Takes the single-letter query key "s" from QueryKeys.Secret, flagged true.
        /// </summary>
        public static readonly Uri RecoverAccount = new Uri("wof://account/recovery");
        /// <summary>
        /// Takes an optional-looking locationkey flagged false, unlike the store links, whose keys
        /// are all flagged true.
        /// </summary>
        public static readonly Uri Worldtour = new Uri("wof://game/worldtour");
        /// <summary>
        /// Its path extends Worldtour's path. Because Uri equality compares the whole path, a
        /// lookup for this link finds only its own entry and never the Worldtour entry.
        /// </summary>
        public static readonly Uri StartWorldtourShow = new Uri("wof://game/worldtour/start");
        public static readonly Uri OpenCollectibleScreen = new Uri("wof://game/worldtour/open/collectible");
        public static readonly Uri OpenSocial = new Uri("wof://game/social");
        public static readonly Uri OpenChallenge = new Uri("wof://game/challenge/open");
        /// <summary>
        /// Takes four query keys, of which only context is flagged true.
        /// </summary>
        public static readonly Uri StartChallenge = new Uri("wof://game/challenge/start");
        /// <summary>
        /// The regular tournament menu is keyed by hub, while the fast tournament menu below is
        /// keyed by tierId.
        /// </summary>
        public static readonly Uri OpenTournamentMenu = new Uri("wof://game/tournament/open");
        public static readonly Uri OpenFastTournamentMenu = new Uri("wof://game/fasttournament/open");
        /// <summary>
        /// Takes tournamenttype, flagged true.
        /// </summary>
        public static readonly Uri EnterTournament = new Uri("wof://game/tournament/enter");
        /// <summary>
        /// Takes userid flagged false, like OpenAchievement takes achievementid.
        /// </summary>
        public static readonly Uri OpenPlayerProfile = new Uri("wof://game/playerprofile/open");
        public static readonly Uri OpenEmailUpdate = new Uri("wof://game/emailupdate/open");
        public static readonly Uri OpenAchievement = new Uri("wof://game/achievements/open");
        public static readonly Uri OpenWorldTourLeaderboard = new Uri("wof://game/worldtourleaderboard/open");
        public static readonly Uri ShowIncentAds = new Uri("wof://game/incentads/show");
        public static readonly Uri ShowOfferwall = new Uri("wof://game/offerwall/show");
        public static readonly Uri OpenEventLobby = new Uri("wof://game/eventlobby");
        /// <summary>
        /// Shares the eventlobby segment with OpenEventLobby but adds results, so the two are
        /// separate dictionary keys.
        /// </summary>
        public static readonly Uri OpenEventLobbyResultsScreen = new Uri("wof://game/eventlobby/results");
        public static readonly Uri OpenSpecialDestinationMenu = new Uri("wof://game/specialdestination/open");
        /// <summary>
        /// The path segment is puzzlemaker, not the field name, and the link takes no query keys.
        /// </summary>
        public static readonly Uri OpenPuzzleShare = new Uri("wof://game/puzzlemaker");
        public static readonly Uri OpenCraftingMenu = new Uri("wof://game/crafting/open");
        /// <summary>
        /// Takes both a recipient user id and a display name, each flagged true.
        /// </summary>
        public static readonly Uri OpenChat = new Uri("wof://game/chat/open");
        public static readonly Uri OpenSocialSuite = new Uri("wof://game/socialsuite/open");
        /// <summary>
        /// Nested under the socialsuite path of OpenSocialSuite, with its own entry and no query
        /// keys.
        /// </summary>
        public static readonly Uri OpenFriendList = new Uri("wof://game/socialsuite/friends/open");
        public static readonly Uri OpenInbox = new Uri("wof://game/inbox/open");

        public static readonly Uri FacebookConnect = new Uri("wof://facebook/connect");
        /// <summary>
        /// This link and the one below differ only in host, facebook versus facebook_app, and both
        /// take puzzle_code flagged false. Only the facebook_app one is reachable through
        /// FeatureDeepLinkDictionary.
        /// </summary>
        public static readonly Uri FindSharedPuzzle = new Uri("wof://facebook/sharedpuzzle/find");
        public static readonly Uri FindSharedPuzzleFBApp = new Uri("wof://facebook_app/sharedpuzzle/find");

        public static readonly Uri RateApp = new Uri("wof://app/rate");
        public static readonly Uri PushPermissionPrompt = new Uri("wof://app/push/prompt");
        public static readonly Uri OpenSettings = new Uri("wof://app/settings/open");
        /// <summary>
        /// Takes a url query key flagged true, the same way SetTag takes tag.
        /// </summary>
        public static readonly Uri OpenUrl = new Uri("wof://app/launch/url");
        public static readonly Uri SetTag = new Uri("wof://app/launch/tag");
        public static readonly Uri OpenOsAppNotificationSettings = new Uri("wof://app/os/settings/notifications/open");

        public static readonly Dictionary<Uri /* Deeplink Uri */, DeepLink /* Custom deeplink model */>
            DeepLinkQueryDictionary = new Dictionary<Uri, DeepLink>
            {
                {
                    OpenStore,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.Commodity, true }
                    })
                },
                {
                    Purchase,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.StoreListingName, true }
                    })
                },
                {
                    PurchaseInStoreFront,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.StoreFrontContext, true },
                        { QueryKeys.StoreFrontStoreListingName, true }
                    })
                },
                {
                    OpenCraftingGachaStore,
                    new DeepLink()
                },
                {
                    RecoverAccount,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.Secret, true }
                    })
                },
                {
                    Worldtour,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.LocationKey, false }
                    })
                },
                {
                    StartWorldtourShow,
                    new DeepLink()
                },
                {
                    OpenCollectibleScreen,
                    new DeepLink()
                },
                {
                    OpenSocial,
                    new DeepLink()
                },
                {
                    OpenChallenge,
                    new DeepLink(new Dictionary<string, bool>() {
                        { QueryKeys.GameId, false }
                    })
                },
                {
                    StartChallenge,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.Context, true },
                        { QueryKeys.OpponentName, false},
                        { QueryKeys.OpponentUserId, false},
                        { QueryKeys.StartingLocationId, false}
                    })
                },
                {
                    OpenTournamentMenu,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.Hub, true }
                    })
                },
                {
                    OpenFastTournamentMenu,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.TierId, true }
                    })
                },
                {
                    EnterTournament,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.TournamentType, true }
                    })
                },
                {
                    OpenPlayerProfile,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.UserId, false }
                    })
                },
                {
                    OpenAchievement,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.AchievementId, false }
                    })
                },
                {
                    OpenWorldTourLeaderboard,
                    new DeepLink()
                },
                {
                    ShowIncentAds,
                    new DeepLink()
                },
                {
                    ShowOfferwall,
                    new DeepLink()
                },
                {
                    OpenEventLobby,
                    new DeepLink()
                },
                {
                    OpenEventLobbyResultsScreen,
                    new DeepLink()
                },
                {
                    OpenSpecialDestinationMenu,
                    new DeepLink()
                },
                {
                    OpenEmailUpdate,
                    new DeepLink()
                },
                {
                    OpenPuzzleShare,
                    new DeepLink()
                },
                {
                    OpenCraftingMenu,
                    new DeepLink()
                },
                {
                    OpenChat,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.RecipientUserId, true },
                        { QueryKeys.RecipientDisplayName, true }
                    })
                },
                {
                    OpenSocialSuite,
                    new DeepLink()
                },
                {
                    OpenInbox,
                    new DeepLink()
                },
                {
                    OpenFriendList,
                    new DeepLink()
                },
                {
                    FacebookConnect,
                    new DeepLink()
                },
                {
                    FindSharedPuzzle,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.SharedPuzzleId, false }
                    })
                },
                {
                    FindSharedPuzzleFBApp,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.SharedPuzzleId, false }
                    })
                },
                {
                    RateApp,
                    new DeepLink()
                },
                {
                    PushPermissionPrompt,
                    new DeepLink()
                },
                {
                    OpenSettings,
                    new DeepLink()
                },
                {
                    OpenUrl,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.Url, true }
                    })
                },
                {
                    SetTag,
                    new DeepLink(new Dictionary<string, bool>
                    {
                        { QueryKeys.Tag, true }
                    })
                },
                {
                    OpenOsAppNotificationSettings,
                    new DeepLink()
                }
            };

        /// <summary>
        /// Its single entry maps puzzle_share to FindSharedPuzzleFBApp.
        /// </summary>
        public static readonly Dictionary<string, Uri> FeatureDeepLinkDictionary = new Dictionary<string, Uri>
        {
            {
                FeatureName.PuzzleShare,
                FindSharedPuzzleFBApp
            }
        }; 

        /// <summary>
        /// Raw substrings to compare against link text rather than against parsed Uri objects.
        /// </summary>
        public static class UriKeys
        {
            /// <summary>
            /// Equals the path segment of OpenWorldTourLeaderboard.
            /// </summary>
            public static readonly string WorldTourLeaderboard = "worldtourleaderboard";
            public static readonly string Tournament = "tournament";
            /// <summary>
            /// Equals QueryKeys.TierId, the key OpenFastTournamentMenu takes.
            /// </summary>
            public static readonly string FastPlayTournament = "tierId";
            /// <summary>
            /// QueryKeys.Hub followed by "=", which is how that key starts a query such as hub=....
            /// </summary>
            public static readonly string PremiumTournamentPrefix = "hub=";
            /// <summary>
            /// Holds two segments: social, as in OpenSocial, and challenge, as in OpenChallenge and
            /// StartChallenge.
            /// </summary>
            public static readonly string[] Social = { "social", "challenge" };
            /// <summary>
            /// "start" is also the last segment of StartWorldtourShow, so matching it alone doesn't
            /// tell a challenge start from a world tour start.
            /// </summary>
            public static readonly string SocialGame = "start";
            public static readonly string EventLobby = "eventlobby";
        }

        /// <summary>
        /// The texts containing {0} expect a level through string.Format, so 12 gives "You need to
        /// be level 12 to play Tournaments. Try the World Tour!". The two texts without a
        /// placeholder come back unchanged even if extra arguments are passed.
        /// </summary>
        public static class InaccessibleAlertText
        {
            public static readonly string WorldTourLeaderboardHasEnded = "Wheel Championship has ended. New one starting soon!";
            public static readonly string NeedLevelForTournament = "You need to be level {0} to play Tournaments. Try the World Tour!";
            public static readonly string NeedTutorialForTournament = "Give Daily Tournaments a try before venturing into the Premium ones!";
            public static readonly string NeedLevelForSocialChallenge = "You need to be level {0} to play Head-To-Head. Try the World Tour!";
            public static readonly string NeedLevelForEventLobby = "You need to be level {0} to enter EventLobby. Try the World Tour!";
        }

        /// <summary>
        /// Query parameter names exactly as they appear in link text. The inner dictionaries in
        /// DeepLinkQueryDictionary use the default case-sensitive comparer.
        /// </summary>
        public static class QueryKeys
        {
            public static readonly string Commodity = "commodity";
            public static readonly string StoreListingName = "storeListingName";
            public static readonly string StoreFrontContext = "storeFrontContext";
            public static readonly string StoreFrontStoreListingName = "storeFrontStoreListingName";
            /// <summary>
            /// The single-letter key taken by RecoverAccount.
            /// </summary>
            public static readonly string Secret = "s";
            public static readonly string LocationKey = "locationkey";
            public static readonly string GameId = "gameid";
            public static readonly string Context = "context";
            public static readonly string OpponentName = "opponentname";
            public static readonly string OpponentUserId = "opponentuserid";
            public static readonly string StartingLocationId = "startinglocationid";
            public static readonly string Hub = "hub";
            /// <summary>
            /// Mixed case, unlike most keys here, so "tierid" would not match it in a
            /// case-sensitive lookup.
            /// </summary>
            public static readonly string TierId = "tierId";
            public static readonly string TournamentType = "tournamenttype";
            public static readonly string UserId = "userid";
            public static readonly string AchievementId = "achievementid";
            /// <summary>
            /// The value puzzle_code differs from the field name, and both shared puzzle links take
            /// it.
            /// </summary>
            public static readonly string SharedPuzzleId = "puzzle_code";
            public static readonly string RecipientUserId = "recipientuserid";
            public static readonly string RecipientDisplayName = "recipientdisplayname";
            public static readonly string Url = "url";
            public static readonly string Tag = "tag";
            public static readonly string Feature = "feature";
        }

        /// <summary>
        /// Names used as keys of FeatureDeepLinkDictionary.
        /// </summary>
        public static class FeatureName
        {
           public static readonly string PuzzleShare = "puzzle_share"; 
        }
    }
}
