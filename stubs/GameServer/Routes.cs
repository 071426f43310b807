// Stand-in for the game's server: its routes. Each answers from the player's state kept in Accounts and the content
// in Content: the platform client's (005) users, sessions, device, inventory, commodities and features, and the game's
// (004) calls on its way to the world tour map and on it; world tour shows are in Routes.Shows.cs, the social suite
// (friends, gifts, chat, shared puzzles, challenges) in Routes.Social.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using Errors = TorneVik.Common.Errors;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.Chat;
using MeldeVex.Common.Models.CollectiblePrizes;
using MeldeVex.Common.Models.Crafting;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.GiftBox;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.SuggestedUsers;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;
using TorneVik.Common.Modules.Buffs;
using TorneVik.Common.PrizeBoxes;
using TorneVik.Common.Subscriptions;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using GameConfiguration = MeldeVex.Common.Models.Configuration.Configuration;

namespace GameServer
{
    internal sealed class Route
    {
        public string Verb;
        public Regex Pattern;
        public bool Anonymous;
        public Func<Call, Response> Handle;
    }

    internal sealed partial class Routes
    {
        private readonly List<Route> _table = new List<Route>();
        private readonly Accounts _accounts;
        private readonly string _baseUrl;
        private readonly Dictionary<int, byte[]> _pictures = new Dictionary<int, byte[]>();

        /// <summary>The first route whose verb and pattern match; args holds what its {} parts matched.</summary>
        public Route Find(string verb, string path, out string[] args)
        {
            foreach (var route in _table.Where(r => r.Verb == verb))
            {
                var match = route.Pattern.Match(path);
                if (match.Success)
                {
                    args = match.Groups.Cast<Group>().Skip(1).Select(g => g.Value).ToArray();
                    return route;
                }
            }
            args = null;
            return null;
        }

        /// <summary>A picture uploaded by a player, for the address its UserPicture names.</summary>
        public byte[] Picture(int userId) => _pictures.TryGetValue(userId, out var bytes) ? bytes : null;

        /// <summary>A route answering Response&lt;T&gt;: the handler's data, or a fresh T when it has none.</summary>
        private void On<T>(string verb, string pattern, Func<Call, T> handler, bool anonymous = false) where T : new() =>
            Add(verb, pattern, anonymous, call => Response.Success(handler(call) ?? new T()));

        /// <summary>A route answering a plain Response.</summary>
        private void On(string verb, string pattern, Action<Call> handler, bool anonymous = false) =>
            Add(verb, pattern, anonymous, call => { handler(call); return Response.Success(); });

        private void Add(string verb, string pattern, bool anonymous, Func<Call, Response> handle) => _table.Add(new Route
        {
            Verb = verb,
            Pattern = new Regex("^" + Regex.Replace(Regex.Escape(pattern), @"\\\{\w+}", "([^/]+)") + "$"),
            Anonymous = anonymous,
            Handle = handle
        });

        private static CallFailed Fail(Error error) => new CallFailed(error);

        private static CallFailed NotFound(string what) =>
            new CallFailed(new Error(Errors.General.EntityNotFound.ErrorCode, what + " not found", HttpStatusCode.NotFound));

        public Routes(Accounts accounts, string baseUrl)
        {
            _accounts = accounts;
            _baseUrl = baseUrl;

            // Platform client (005): accounts and sessions.
            On("POST", "users", c =>
            {
                c.User = _accounts.Create(c.Read<UserCreateRequest>(), Accounts.DeviceIds(c.Query));
                return c.User.LoginResponse(true);
            }, anonymous: true);
            On("POST", "me/sessions", c =>
            {
                c.User = _accounts.Login(c.Read<UserLoginRequest>());
                c.User.Devices.UnionWith(Accounts.DeviceIds(c.Query));
                return c.User.LoginResponse(false);
            }, anonymous: true);
            // With a session token the session is resumed; without one the device's own account is looked up.
            On("GET", "me/sessions", c => (c.User = c.User ?? _accounts.ByDevice(Accounts.DeviceIds(c.Query))).LoginResponse(false), anonymous: true);
            On("POST", "device/open", c =>
            {
                c.Read<OpenRequest>();
                c.User.Devices.UnionWith(Accounts.DeviceIds(c.Query));
                return new OpenResponse();
            });
            On("PUT", "me/profile", c => UpdateProfile(c.User, c.Read<UserUpdateRequest>()));
            On("POST", "me/profile/gamecenter", c =>
            {
                var request = c.Read<GameCenterUpdateRequest>();
                if (string.IsNullOrEmpty(request.PlayerId)) throw Fail(Errors.Users.InvalidGameCenterIdentity);
                if (_accounts.All.Any(a => a != c.User && a.GameCenterId == request.PlayerId)) throw Fail(Errors.Users.GameCenterPlayerIdInUse);
                c.User.GameCenterId = request.PlayerId;
                c.User.IsGuest = false;
            });
            On("POST", "me/googleplaygames", c =>
            {
                var request = c.Read<GooglePlayGamesRequest>();
                if (string.IsNullOrEmpty(request.AuthCode)) throw Fail(Errors.Users.InvalidGooglePlayGameAccessToken);
                if (_accounts.FindBySso(SsoType.GooglePlayGame, request.AuthCode) is Account other && other != c.User) throw Fail(Errors.Users.GooglePlayGamePlayerIdInUse);
                c.User.SsoTokens[Accounts.Same(SsoType.GooglePlayGame)] = request.AuthCode;
                c.User.IsGuest = false;
            });
            foreach (var picture in new[] { "me/picture", "me/profile/picture" })
            {
                On("POST", picture, c =>
                {
                    var image = c.Read<ImageUpload>().ImageStream;
                    if (image == null || image.Length == 0) throw Fail(Errors.General.MissingPostData);
                    _pictures[c.User.Id] = image;
                    var url = $"{_baseUrl}/pictures/{c.User.Id}?v={Guid.NewGuid():N}";
                    return c.User.Picture = new UserPicture { Small = url, Medium = url, Large = url, XLarge = url, XXLarge = url };
                });
                On("DELETE", picture, c =>
                {
                    _pictures.Remove(c.User.Id);
                    c.User.Picture = null;
                });
            }

            // Platform client (005): inventory, commodities, features.
            On("GET", "inventory/me/inventory", c => c.User.InventoryResponse());
            On("POST", "inventory/adjust", c =>
            {
                var inventory = c.User.Adjust(new[] { Line(c.Read<CommodityCreditRequest>()) }).Inventory;
                return new InventoryGetResponse
                {
                    Items = inventory.OwnedItems.Select(kv => new InventoryInfo { CommodityKey = kv.Key, Quantity = kv.Value.Count, ModifiedDate = kv.Value.Modified }).ToList()
                };
            });
            foreach (var manifest in new[] { "commodities/manifest", "inventory/v2/manifest" })
                On("GET", manifest, c => new CommodityManifestResponse<WheelCommodityDto> { AllCommodities = Content.Commodities.Concat(MapContent.Collectibles).ToDictionary(kv => kv.Key, kv => kv.Value), Version = Content.Version }, anonymous: true);
            On("GET", "config/features", c => new FeatureManifestResponse { Manifest = Content.Features }, anonymous: true);

            // The game (004): content and configuration.
            On("GET", "configuration", c => new GameConfiguration { Config = Content.Configuration, Updated = DateTime.UtcNow }, anonymous: true);
            On("GET", "content/{formFactor}/{fidelity}", c => new GetContentResponse { Content = DownloadableContent.Items(_baseUrl), Version = Content.Version, GameVersion = c.QueryValue("c_version") }, anonymous: true);
            On("GET", "locations", c => new GetLocationsResponse { Locations = Content.Locations, SpecialLocations = SpecialDestinationContent.Locations() }, anonymous: true);

            // The game (004): the player's inventory and what changes it.
            On("GET", "inventory/v2/me/inventory", c => c.User.InventoryResponse());
            On("GET", "inventory/v2/{userId}/inventory", c => Player(c.Arg(0)).InventoryResponse());
            On("POST", "inventory/v2/adjust", c => c.User.Adjust(new[] { Line(c.Read<CommodityCreditRequest>()) }));
            // A refill credits the tickets the request asks for, up to their cap; its price the client debits apart first.
            On("POST", "inventory/v2/recharge/tickets", c =>
            {
                var fill = Line(c.Read<CommodityCreditRequest>());
                if (fill.CommodityKey != CommodityKeys.Tickets || fill.Quantity < 0) throw Fail(Errors.General.ParameterValidationFailed);
                var cap = Content.Commodities[CommodityKeys.Tickets].Cap.Value + c.User.Count(CommodityKeys.TicketCapIncrease);
                fill.Quantity = Math.Min(fill.Quantity, Math.Max(0, cap - c.User.Count(CommodityKeys.Tickets)));
                return c.User.Adjust(new[] { fill });
            });
            On("POST", "tutorials/{category}/redeem/finish-bonus", c =>
                c.User.GrantOnce("tutorial/" + c.Arg(0), Content.TutorialBonus(c.Arg(0), c.User.Count(CommodityKeys.XP)).ToList()));
            On("POST", "inventory/v2/me/periodic-grants", c => new PeriodicGrantsResponse { Grants = new List<PeriodicGrantDto>() });
            BuffRoutes();

            // The game (004): level and achievements, from the player's stars.
            On("GET", "achievement/v2/achievements", c => Achievements(c.User));
            On("POST", "achievement/v2/complete", c => CompleteAchievements(c.User, c.Read<AchievementCompleteRequest>()));
            On("POST", "achievement/v2/progress", c => { c.Read<AchievementUpdateRequest>(); return Achievements(c.User); });

            StoreRoutes();

            // The game (004): profiles.
            On("GET", "users/{userId}", c =>
            {
                var player = Player(c.Arg(0));
                return new GetPlayerProfileResponse
                {
                    Player = new Player
                    {
                        UserId = player.Id,
                        Name = player.Name,
                        DisplayName = player.DisplayName,
                        PictureUrl = player.Picture?.Medium,
                        Level = Content.LevelFor(player.Count(CommodityKeys.XP)),
                        PlayerType = PlayerType.Human,
                        VanityItems = player.Vanity,
                        Money = player.Count(CommodityKeys.Dollars)
                    },
                    UserStats = new WheelUserStats { Stats = new Dictionary<string, long>(player.Stats) },
                    UserDailyStats = new WheelUserDailyStats { Stats = new Dictionary<string, long>(), Date = DateTime.UtcNow.Date }
                };
            });
            On("GET", "profiles/vanity", c => new GetVanityItemsResponse
            {
                VanityItemsByUserId = UserIds(c).Select(id => _accounts.ById(id)).Where(a => a != null).ToDictionary(a => a.Id, a => a.Vanity)
            });
            On("POST", "profiles/vanity", c =>
            {
                var request = c.Read<EquipVanityItemsRequest>();
                if (!string.IsNullOrEmpty(request.VanityFrame) && c.User.Count(request.VanityFrame) <= 0) throw Fail(Errors.Economy.InsufficientFunds);
                c.User.Vanity = new VanityItems { VanityFrameCommodityKey = request.VanityFrame ?? c.User.Vanity.VanityFrameCommodityKey, AvatarKey = request.AvatarKey ?? c.User.Vanity.AvatarKey };
            });
            On("GET", "profiles/vip-status", c => new UsersVipStatusDto { VipStatuses = UserIds(c).ToDictionary(id => id, id => false) });

            // The game (004): shows. An unfinished show is not recovered: no prizes come back on this check.
            On("POST", "show/activecheck", c => new ActiveCheckResponse { ActiveShowFound = false, RecoveredPrizes = new List<Prize>() });
            ShowRoutes();
            TournamentsRoutes();
            MapRoutes();
            CymetecRoutes();
            CraftingRoutes();
            ProfileRoutes();

            // The game (004): events, inbox, social. The lobby lists the world tour, the tournament and fast play (Routes.Tournaments.cs).
            On("GET", "events/v2", c => Content.Events());
            SocialRoutes();
            On("GET", "h2h-metagame/status", c => MetaGameStatus());

            // The game (004): the map's social challenges (shared puzzles and challenge games are in Routes.Social.cs); the
            // opponents suggested are the server's other accounts, and none is the special contestant.
            On("GET", "suggested-users/special-contestant", c => new SpecialContestantResponse());
            On("GET", "suggested-users/", c => SuggestedUsers(c.User));
            On("POST", "suggested-users/", c => { c.Read<SuggestedUsersRefreshRequest>(); return SuggestedUsers(c.User); });
        }

        /// <summary>The opponents suggested to a player: the server's other accounts, with no time set for a new list.</summary>
        private SuggestedUsersResponse SuggestedUsers(Account user) => new SuggestedUsersResponse
        {
            SuggestedUsers = _accounts.All.Where(a => a != user).Select(a => new SuggestedUser
            {
                UserId = a.Id, Name = a.Name, DisplayName = a.DisplayName, PictureUrl = a.Picture?.Medium, Level = Content.LevelFor(a.Count(CommodityKeys.XP)),
                PlayerType = PlayerType.Human, VanityItems = a.Vanity
            }).ToList()
        };

        private const int LevelAchievementIds = 100000;

        /// <summary>
        /// Level and level achievements from the player's stars, and goals from what the player did; a reached level or
        /// goal is ready until the client completes it.
        /// </summary>
        private static AchievementResponse Achievements(Account account)
        {
            var xp = account.Count(CommodityKeys.XP);
            var levels = Content.LevelXp.Select((threshold, i) => new Achievement
            {
                Id = LevelAchievementIds + i,
                Title = "Level " + (i + 2),
                Type = AchievementType.Level,
                Scope = AchievementScope.Default,
                Metric = CommodityKeys.XP,
                MetricQuantity = threshold,
                MetricProgress = Math.Min(xp, threshold),
                Order = i + 2,
                AchievementRewards = new List<AchievementReward>(),
                Status = threshold > xp ? AchievementStatus.Incomplete
                    : account.Granted.Contains("achievement/" + (LevelAchievementIds + i)) ? AchievementStatus.Complete : AchievementStatus.ReadyForCompletion
            }).ToList();
            return new AchievementResponse
            {
                Achievements = new AchievementCollection { Meta = ProfileContent.Goals(account, daily: false), TournamentFrame = new List<Achievement>(), Level = levels },
                DailyAchievements = new AchievementCollection { Meta = ProfileContent.Goals(account, daily: true), TournamentFrame = new List<Achievement>(), Level = new List<Achievement>() },
                XP = xp,
                Level = Content.LevelFor(xp)
            };
        }

        private static LineItemAdjustmentDto Line(CommodityCreditRequest request)
        {
            if (string.IsNullOrEmpty(request.CommodityKey)) throw Fail(Errors.General.ParameterValidationFailed);
            if (request.Quantity == 0) throw Fail(Errors.Economy.QuantityMustBeNonZero);
            return new LineItemAdjustmentDto { CommodityKey = request.CommodityKey, Quantity = request.Quantity };
        }

        private Account Player(string id) =>
            int.TryParse(id, out var userId) && _accounts.ById(userId) is Account account ? account : throw Fail(Errors.Parameters.InvalidUserId);

        private static IEnumerable<int> UserIds(Call c) =>
            (c.QueryValue("userIds") ?? string.Empty).Split(',').Select(s => int.TryParse(s.Trim(), out var id) ? id : (int?)null).Where(id => id != null).Select(id => id.Value).Distinct();

        /// <summary>Applies a profile update; linking Facebook makes the account no longer a guest and rewards it once.</summary>
        private UserUpdateResponse UpdateProfile(Account user, UserUpdateRequest request)
        {
            var response = new UserUpdateResponse();
            if (!string.IsNullOrEmpty(request.Email))
            {
                if (_accounts.All.Any(a => a != user && string.Equals(a.Email, request.Email, StringComparison.OrdinalIgnoreCase))) throw Fail(Errors.Users.EmailInUse);
                user.Email = request.Email;
                user.IsGuest = false;
            }
            if (!string.IsNullOrEmpty(request.Name))
            {
                if (_accounts.All.Any(a => a != user && a.Name == request.Name)) throw Fail(Errors.Users.UsernameInUse);
                user.Name = request.Name;
                user.IsNameAutoGenerated = false;
            }
            if (!string.IsNullOrEmpty(request.DisplayName)) user.DisplayName = request.DisplayName;
            if (!string.IsNullOrEmpty(request.Password)) user.Password = request.Password;
            if (!string.IsNullOrEmpty(request.FacebookAccessToken))
            {
                if (_accounts.FindBySso(SsoType.Facebook, request.FacebookAccessToken) is Account other && other != user) throw Fail(Errors.Users.InvalidAccessToken);
                user.SsoTokens[SsoType.Facebook] = request.FacebookAccessToken;
                user.HasConnectedFacebook = true;
                user.IsGuest = false;
                response.FacebookConnectInventives = user.GrantOnce("facebook-connect", Content.FacebookConnectReward).Adjustments;
            }
            return response;
        }
    }
}
