// Stand-in for the game's server: the routes of the social suite between its accounts: friend requests sent,
// accepted, declined; friends removed and users blocked; the buddy list (the players befriended); gifts sent to
// friends once a gifting day, requested, declined, and opened from the inbox (a bronze gift box each); chat
// messages between two accounts, listed, read and cleared, and the conversations they make; each player's standing in
// the head-to-head cycle; challenges between two accounts, turn by turn; puzzles a player makes, shares with others and
// they complete. All is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using Errors = TorneVik.Common.Errors;
using GameErrors = MeldeVex.Common.Constants.Errors;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Chat;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Shows.Prizes;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.TurnBasedAsync;
using Newtonsoft.Json;
using TorneVik.Common;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private readonly List<FriendRequest> _friendRequests = new List<FriendRequest>();
        /// <summary>Each account's friends, with when they last interacted (both sides hold the friendship).</summary>
        private readonly Dictionary<int, Dictionary<int, DateTime>> _friends = new Dictionary<int, Dictionary<int, DateTime>>();
        private readonly Dictionary<int, HashSet<int>> _buddies = new Dictionary<int, HashSet<int>>();
        private readonly Dictionary<int, List<BlockListItem>> _blocks = new Dictionary<int, List<BlockListItem>>();
        /// <summary>Each account's gift inbox: gifts sent to it and gifts asked of it.</summary>
        private readonly Dictionary<int, List<SocialGiftDto>> _giftInboxes = new Dictionary<int, List<SocialGiftDto>>();
        /// <summary>When a gift (or a gift request) last went from one account to another: sender, recipient, type.</summary>
        private readonly Dictionary<(int, int, SocialGiftRequestType), DateTime> _giftsGiven = new Dictionary<(int, int, SocialGiftRequestType), DateTime>();
        private readonly List<Message> _messages = new List<Message>();
        /// <summary>Per account and conversation: the last message read, the last cleared, whether it is hidden.</summary>
        private readonly Dictionary<(int, string), long> _readUpTo = new Dictionary<(int, string), long>();
        private readonly Dictionary<(int, string), long> _clearedUpTo = new Dictionary<(int, string), long>();
        private readonly Dictionary<(int, string), long> _hiddenUpTo = new Dictionary<(int, string), long>();

        private const int MessagePageSize = 20;
        private const int ConversationPageSize = 20;

        private void SocialRoutes()
        {
            // Friends.
            On("GET", "friends/me", c => Friendships(c.User, _ => true));
            On("GET", "friends/{userId}", c => Friendships(Player(c.Arg(0)), _ => true));
            On("GET", "friends/me/invite", c => FriendRequests(c.User));
            On("GET", "friends/me/suggested", c => SuggestedFriends(c.User));
            On("POST", "friends/me/invite", c =>
            {
                var invite = c.Read<FriendRequestInvite>();
                var recipient = Player(invite.RecipientUserId.ToString());
                if (recipient == c.User) throw Fail(GameErrors.Social.CannotBefriendSelf);
                if (FriendsOf(c.User.Id).ContainsKey(recipient.Id) || Blocked(c.User.Id, recipient.Id) || Blocked(recipient.Id, c.User.Id)
                    || _friendRequests.Any(r => r.SenderUserId == c.User.Id && r.RecipientUserId == recipient.Id))
                    throw Fail(GameErrors.Social.CannotRepeatFriendRequest);
                _friendRequests.Add(new FriendRequest
                {
                    SenderUserId = c.User.Id, RecipientUserId = recipient.Id, LastUpdateDateTime = DateTime.UtcNow, FriendRequestOrigin = invite.FriendRequestOrigin,
                    MutualFriendCount = FriendsOf(c.User.Id).Keys.Intersect(FriendsOf(recipient.Id).Keys).Count()
                });
                return SuggestedFriends(c.User);
            });
            On("POST", "friends/me/invite/{userId}/accept", c =>
            {
                var request = ReceivedRequest(c.User, c.Arg(0));
                if (FriendsOf(c.User.Id).Count >= SocialContent.FriendCountLimit || FriendsOf(request.SenderUserId).Count >= SocialContent.FriendCountLimit) throw Fail(GameErrors.Social.CannotAcceptNewFriendsAtMax);
                _friendRequests.RemoveAll(r => r.SenderUserId == request.SenderUserId && r.RecipientUserId == c.User.Id || r.SenderUserId == c.User.Id && r.RecipientUserId == request.SenderUserId);
                foreach (var (one, other) in new[] { (c.User.Id, request.SenderUserId), (request.SenderUserId, c.User.Id) })
                {
                    FriendsOf(one)[other] = DateTime.UtcNow;
                    BuddiesOf(one).Add(other);
                }
                return FriendRequests(c.User);
            });
            On("POST", "friends/me/invite/{userId}/decline", c =>
            {
                _friendRequests.Remove(ReceivedRequest(c.User, c.Arg(0)));
                return FriendRequests(c.User);
            });
            On("DELETE", "friends/me/{userId}", c =>
            {
                var friend = Player(c.Arg(0));
                if (!FriendsOf(c.User.Id).ContainsKey(friend.Id)) throw NotFound("Friend " + friend.Id);
                Unfriend(c.User.Id, friend.Id);
            });
            On("GET", "users/friends/buddylist", c => BuddiesOf(c.User.Id).Select(id => BasePlayerOf(_accounts.ById(id))).ToList());
            On("GET", "users/friends/buddylist/{userId}/remove", c =>
            {
                if (!BuddiesOf(c.User.Id).Remove(Player(c.Arg(0)).Id)) throw NotFound("Buddy " + c.Arg(0));
            });
            On("GET", "users/friends/blocklist", c => BlocksOf(c.User.Id).ToList());
            On("GET", "users/friends/blocklist/{userId}", c =>
            {
                var user = Player(c.Arg(0));
                if (user == c.User) throw Fail(Errors.Parameters.InvalidUserId);
                var item = BlocksOf(c.User.Id).FirstOrDefault(b => b.Id == user.Id);
                if (item != null) return item;
                item = new BlockListItem { Id = user.Id, Name = user.DisplayName, PictureUrlSmall = user.Picture?.Small, PictureUrlMedium = user.Picture?.Medium, Created = DateTime.UtcNow };
                BlocksOf(c.User.Id).Add(item);
                // A blocked user is no friend, buddy nor asker any more.
                Unfriend(c.User.Id, user.Id);
                BuddiesOf(c.User.Id).Remove(user.Id);
                _friendRequests.RemoveAll(r => r.SenderUserId == user.Id && r.RecipientUserId == c.User.Id || r.SenderUserId == c.User.Id && r.RecipientUserId == user.Id);
                return item;
            });
            On("GET", "users/friends/blocklist/{userId}/unblock", c =>
            {
                var user = Player(c.Arg(0));
                if (BlocksOf(c.User.Id).RemoveAll(b => b.Id == user.Id) == 0) throw NotFound("Blocked user " + user.Id);
            });

            // Gifts: a friend may be sent one gift, and asked for one, each gifting day.
            On("GET", "friends/me/giftable-friends", c => Friendships(c.User, id => !GivenToday(c.User.Id, id, SocialGiftRequestType.GiftSend)));
            On("GET", "friends/me/canrequest", c => Friendships(c.User, id => !GivenToday(c.User.Id, id, SocialGiftRequestType.GiftRequest)));
            On("GET", "gifts/me/inbox", c => new SocialGiftInboxResponse { Gifts = InboxOf(c.User.Id).ToList() });
            On("POST", "gifts/me/send/{userId}", c => SendGift(c.User, Player(c.Arg(0)).Id));
            On("POST", "gifts/me/send-all", c =>
            {
                foreach (var id in FriendsOf(c.User.Id).Keys.Where(id => !GivenToday(c.User.Id, id, SocialGiftRequestType.GiftSend)).ToList()) SendGift(c.User, id);
            });
            On("POST", "gifts/me/request", c =>
            {
                var ids = c.Read<FriendGiftRequest>().UserId ?? new List<int>();
                if (ids.Count == 0) throw Fail(Errors.General.ParameterValidationFailed);
                foreach (var id in ids.Distinct())
                {
                    if (!FriendsOf(c.User.Id).ContainsKey(id)) throw Fail(GameErrors.Social.CannotGiftNonFriend);
                    if (GivenToday(c.User.Id, id, SocialGiftRequestType.GiftRequest)) throw Fail(GameErrors.Social.CannotRepeatFriendRequest);
                }
                foreach (var id in ids.Distinct()) Give(c.User.Id, id, SocialGiftRequestType.GiftRequest);
            });
            On("POST", "gifts/me/decline/{id}", c =>
            {
                if (InboxOf(c.User.Id).RemoveAll(g => g.Id == c.Arg(0) && g.SocialGiftRequestType == SocialGiftRequestType.GiftRequest) == 0)
                    throw Fail(GameErrors.Social.GiftSendRequestDoesNotExist);
            });
            On("POST", "gifts/me/inbox/open/{id}", c =>
            {
                var gift = InboxOf(c.User.Id).FirstOrDefault(g => g.Id == c.Arg(0)) ?? throw Fail(GameErrors.Social.GiftSendRequestDoesNotExist);
                if (gift.SocialGiftRequestType != SocialGiftRequestType.GiftSend) throw Fail(GameErrors.Social.CannotOpenNonGift);
                return OpenGifts(c.User, new[] { gift });
            });
            On("POST", "gifts/me/inbox/open-all", c => OpenGifts(c.User, InboxOf(c.User.Id).Where(g => g.SocialGiftRequestType == SocialGiftRequestType.GiftSend).ToList()));

            PuzzleShareRoutes();
            ChallengeRoutes();

            // Chat: the messages between two accounts make their conversation.
            On("POST", "message/create", c =>
            {
                var request = c.Read<MessageCreateRequest>();
                if (string.IsNullOrWhiteSpace(request.Message)) throw Fail(Errors.Messages.EmptyMessage);
                var recipient = _accounts.ById(request.RecipientUserId) ?? throw Fail(Errors.Messages.UnknownRecipient);
                if (recipient == c.User) throw Fail(Errors.Messages.CannotMessageSelf);
                if (Blocked(recipient.Id, c.User.Id)) throw Fail(Errors.Messages.UserHasBlockedYou);
                var message = new Message
                {
                    Id = _messages.Count + 1, ConversationId = ConversationId(c.User.Id, recipient.Id), SenderUserId = c.User.Id, Text = request.Message,
                    MessageType = MessageType.User, SentDate = DateTime.UtcNow
                };
                _messages.Add(message);
                _readUpTo[(c.User.Id, message.ConversationId)] = message.Id;
                if (FriendsOf(c.User.Id).ContainsKey(recipient.Id)) FriendsOf(c.User.Id)[recipient.Id] = FriendsOf(recipient.Id)[c.User.Id] = message.SentDate;
                return message;
            });
            // A page of the conversation, oldest first: the latest messages, or those before or after a message.
            On("GET", "message/{userId}", c =>
            {
                var before = long.TryParse(c.QueryValue("beforeMessageId"), out var b) ? b : long.MaxValue;
                var after = long.TryParse(c.QueryValue("afterMessageId"), out var a) ? a : 0;
                var page = Conversation(c.User.Id, Player(c.Arg(0)).Id).Where(m => m.Id < before && m.Id > after);
                return (c.QueryValue("afterMessageId") != null ? page.Take(MessagePageSize) : page.Reverse().Take(MessagePageSize).Reverse()).ToList();
            });
            On("GET", "message/read/{userId}", c =>
            {
                var other = Player(c.Arg(0)).Id;
                _readUpTo[(c.User.Id, ConversationId(c.User.Id, other))] = LastMessageId(c.User.Id, other);
            });
            On("GET", "message/clear/{userId}", c =>
            {
                var other = Player(c.Arg(0)).Id;
                _clearedUpTo[(c.User.Id, ConversationId(c.User.Id, other))] = LastMessageId(c.User.Id, other);
            });
            On("POST", "conversation/{userId}/hide", c =>
            {
                var other = Player(c.Arg(0)).Id;
                _hiddenUpTo[(c.User.Id, ConversationId(c.User.Id, other))] = LastMessageId(c.User.Id, other);
            });
            // A page of the player's conversations (the first when none is asked), the latest first.
            On("GET", "conversation/", c => new ListConversationsResponse
            {
                ActiveConversations = _accounts.All.Where(a => a != c.User)
                    .Select(a => new { Other = a, Messages = Conversation(c.User.Id, a.Id).ToList(), Key = (c.User.Id, ConversationId(c.User.Id, a.Id)) })
                    .Where(x => x.Messages.Count > 0 && x.Messages.Last().Id > (_hiddenUpTo.TryGetValue(x.Key, out var hidden) ? hidden : 0))
                    .OrderByDescending(x => x.Messages.Last().Id)
                    .Skip(((int.TryParse(c.QueryValue("page"), out var page) ? page : 1) - 1) * ConversationPageSize).Take(ConversationPageSize)
                    .Select(x => new ConversationDto
                    {
                        Player = BasePlayerOf(x.Other),
                        UnreadCount = x.Messages.Count(m => m.SenderUserId != c.User.Id && m.Id > (_readUpTo.TryGetValue(x.Key, out var read) ? read : 0)),
                        LastMessageDate = x.Messages.Last().SentDate
                    }).ToList()
            });
        }

        private readonly List<SharedPuzzle> _sharedPuzzles = new List<SharedPuzzle>();
        /// <summary>Each shared puzzle's number, by which a show names its puzzle (and a vote the puzzle voted on).</summary>
        private readonly Dictionary<string, int> _sharedPuzzleNumbers = new Dictionary<string, int>();
        /// <summary>Each account's play list: the shared puzzles it has been asked to play (or added) and not yet solved.</summary>
        private readonly Dictionary<int, List<string>> _playLists = new Dictionary<int, List<string>>();

        /// <summary>Shared puzzles: made by a player (its clue and answer), shared with others, who play and complete them.</summary>
        private void PuzzleShareRoutes()
        {
            On("GET", "puzzle-share/clues", c => new ClueListsResponse { Popular = SocialContent.PopularClues.ToList(), Standard = SocialContent.StandardClues.ToList(), Special = new List<string>() });
            On("GET", "puzzle-share/my-puzzles", c => _sharedPuzzles.Where(p => p.Creator.UserId == c.User.Id).ToList());
            On("GET", "puzzle-share/play-list", c => PlayListOf(c.User.Id).Select(id => _sharedPuzzles.First(p => p.Id == id)).ToList());
            On("POST", "puzzle-share/create", c =>
            {
                var request = c.Read<CreateSharedPuzzleRequest>();
                var puzzle = new SharedPuzzle { Id = SharedPuzzleCode(), Creator = PlayerOf(c.User) };
                Write(puzzle, request.Clue, request.Answer);
                _sharedPuzzles.Add(puzzle);
                _sharedPuzzleNumbers[puzzle.Id] = SocialContent.SharedPuzzleNumbers + _sharedPuzzleNumbers.Count;
                return puzzle;
            });
            On("POST", "puzzle-share/update", c =>
            {
                var request = c.Read<UpdateSharedPuzzleRequest>();
                var puzzle = OwnPuzzle(c.User, request.Id);
                Write(puzzle, request.Clue, request.Answer);
                return puzzle;
            });
            // The puzzle maker deletes a row of either list so: a pending puzzle (another player's) leaves the caller's play list.
            On("POST", "puzzle-share/{id}/delete", c =>
            {
                var puzzle = _sharedPuzzles.FirstOrDefault(p => p.Id == c.Arg(0)) ?? throw NotFound("Shared puzzle " + c.Arg(0));
                if (puzzle.Creator.UserId != c.User.Id) return PlayListOf(c.User.Id).Remove(puzzle.Id) ? puzzle : throw NotFound("Shared puzzle " + c.Arg(0));
                _sharedPuzzles.Remove(puzzle);
                foreach (var list in _playLists.Values) list.Remove(puzzle.Id);
                return puzzle;
            });
            On("POST", "puzzle-share/invite", c =>
            {
                var request = c.Read<SharedPuzzleInviteRequest>();
                var puzzle = OwnPuzzle(c.User, request.SharedPuzzleId);
                foreach (var id in (request.UserIds ?? new int[0]).Distinct())
                {
                    var invited = Player(id.ToString());
                    if (invited != c.User && !PlayListOf(invited.Id).Contains(puzzle.Id)) PlayListOf(invited.Id).Add(puzzle.Id);
                }
            });
            On("POST", "puzzle-share/play-list/add/{id}", c =>
            {
                var puzzle = _sharedPuzzles.FirstOrDefault(p => p.Id == c.Arg(0)) ?? throw NotFound("Shared puzzle " + c.Arg(0));
                if (puzzle.Creator.UserId != c.User.Id && !PlayListOf(c.User.Id).Contains(puzzle.Id)) PlayListOf(c.User.Id).Add(puzzle.Id);
                return puzzle;
            });
            // A shared puzzle played (from a play list, or found by its code): a show of one round, the puzzle as a bonus round on
            // the bonus wheel, numbered so that a vote can name it.
            On("GET", "puzzle-share/show/{id}", c =>
            {
                var puzzle = _sharedPuzzles.FirstOrDefault(p => p.Id == c.Arg(0)) ?? throw NotFound("Shared puzzle " + c.Arg(0));
                var showId = Guid.NewGuid().ToString("N");
                return new SharedPuzzleShowResponse
                {
                    SharedPuzzle = puzzle,
                    Show = new Show
                    {
                        ShowId = showId, LocationId = Content.Locations[0].Id, Players = new List<Player> { PlayerOf(c.User) },
                        BonusRound = new BonusRound
                        {
                            RoundId = showId + "-bonus", Wheel = ShowContent.Wheel(ShowContent.BonusWheelId), RetryCostInDiamonds = BonusRound.DefaultRetryCost,
                            Puzzle = new Puzzle { PuzzleId = _sharedPuzzleNumbers[puzzle.Id], PuzzleType = PuzzleType.BonusRound, Category = puzzle.Clue, Answer = puzzle.Answer }
                        },
                        LootConfig = ShowContent.LootConfig(_random.Next())
                    }
                };
            });
            On("POST", "puzzle-share/complete", c =>
            {
                var request = c.Read<CompleteSharedPuzzleRequest>();
                var puzzle = _sharedPuzzles.FirstOrDefault(p => p.Id == request.SharedPuzzleId) ?? throw NotFound("Shared puzzle " + request.SharedPuzzleId);
                PlayListOf(c.User.Id).Remove(puzzle.Id);
                return new CompleteSharedPuzzleResponse { SharedPuzzle = puzzle };
            });
        }

        /// <summary>A new shared puzzle's code, which a player types to find it: eight capitals (the game takes 4 to 10 letters).</summary>
        private string SharedPuzzleCode()
        {
            string code;
            do code = new string(Enumerable.Range(0, 8).Select(_ => SocialContent.PuzzleCodeCharacters[_random.Next(SocialContent.PuzzleCodeCharacters.Length)]).ToArray());
            while (_sharedPuzzles.Any(p => p.Id == code));
            return code;
        }

        private List<string> PlayListOf(int id) => _playLists.TryGetValue(id, out var list) ? list : _playLists[id] = new List<string>();

        private SharedPuzzle OwnPuzzle(Account user, string id) =>
            _sharedPuzzles.FirstOrDefault(p => p.Id == id && p.Creator.UserId == user.Id) ?? throw NotFound("Shared puzzle " + id);

        /// <summary>A shared puzzle's clue and answer: both needed, the answer in capitals.</summary>
        private static void Write(SharedPuzzle puzzle, string clue, string answer)
        {
            if (string.IsNullOrWhiteSpace(clue) || string.IsNullOrWhiteSpace(answer)) throw Fail(Errors.General.ParameterValidationFailed);
            puzzle.Clue = clue;
            puzzle.Answer = answer.Trim().ToUpperInvariant();
        }

        private static Player PlayerOf(Account a) => new Player
        {
            UserId = a.Id, Name = a.Name, DisplayName = a.DisplayName, PictureUrl = a.Picture?.Medium, Level = Content.LevelFor(a.Count(CommodityKeys.XP)),
            PlayerType = PlayerType.Human, VanityItems = a.Vanity
        };

        /// <summary>The head-to-head cycle under way with the player's standing in it: the first rank, with nothing earned yet.</summary>
        private static MetaGameStatusResponse MetaGameStatus()
        {
            var status = ProfileContent.MetaGameStatus();
            status.PlayerStatus = new MetaGamePlayerStatus { CycleId = status.CycleId, Rank = ProfileContent.MetaGameRanks[0].Rank, CycleEarnings = 0 };
            return status;
        }

        private Dictionary<int, DateTime> FriendsOf(int id) => _friends.TryGetValue(id, out var friends) ? friends : _friends[id] = new Dictionary<int, DateTime>();

        private HashSet<int> BuddiesOf(int id) => _buddies.TryGetValue(id, out var buddies) ? buddies : _buddies[id] = new HashSet<int>();

        private List<BlockListItem> BlocksOf(int id) => _blocks.TryGetValue(id, out var blocks) ? blocks : _blocks[id] = new List<BlockListItem>();

        private List<SocialGiftDto> InboxOf(int id) => _giftInboxes.TryGetValue(id, out var inbox) ? inbox : _giftInboxes[id] = new List<SocialGiftDto>();

        private bool Blocked(int blocker, int blocked) => BlocksOf(blocker).Any(b => b.Id == blocked);

        private void Unfriend(int one, int other)
        {
            FriendsOf(one).Remove(other);
            FriendsOf(other).Remove(one);
        }

        private static BasePlayer BasePlayerOf(Account a) => new BasePlayer
        {
            UserId = a.Id, Name = a.Name, DisplayName = a.DisplayName, PictureUrl = a.Picture?.Medium, Level = Content.LevelFor(a.Count(CommodityKeys.XP)),
            PlayerType = PlayerType.Human, VanityItems = a.Vanity
        };

        /// <summary>The account's friends that pass the filter, most recent interaction first.</summary>
        private FriendshipsResponse Friendships(Account user, Func<int, bool> filter) => new FriendshipsResponse
        {
            Friends = FriendsOf(user.Id).Where(kv => filter(kv.Key)).OrderByDescending(kv => kv.Value)
                .Select(kv => new SocialFriend { BasePlayer = BasePlayerOf(_accounts.ById(kv.Key)), LastInteracted = kv.Value }).ToList()
        };

        /// <summary>The friend requests the account has received.</summary>
        private FriendRequestsResponse FriendRequests(Account user) =>
            new FriendRequestsResponse { FriendRequests = _friendRequests.Where(r => r.RecipientUserId == user.Id).ToList() };

        private FriendRequest ReceivedRequest(Account user, string senderId)
        {
            var sender = Player(senderId);
            return _friendRequests.FirstOrDefault(r => r.SenderUserId == sender.Id && r.RecipientUserId == user.Id) ?? throw Fail(GameErrors.Social.FriendRequestUpdateStateMismatch);
        }

        /// <summary>The server's other accounts that are not yet friends, asked, asking or blocked either way.</summary>
        private SuggestedFriendsResponse SuggestedFriends(Account user) => new SuggestedFriendsResponse
        {
            SuggestedFriends = _accounts.All.Where(a => a != user && !FriendsOf(user.Id).ContainsKey(a.Id) && !Blocked(user.Id, a.Id) && !Blocked(a.Id, user.Id)
                                                        && !_friendRequests.Any(r => r.SenderUserId == user.Id && r.RecipientUserId == a.Id || r.SenderUserId == a.Id && r.RecipientUserId == user.Id))
                .Select(a => new SuggestedFriend { BasePlayer = BasePlayerOf(a), SuggestedFriendSource = SuggestedFriendSource.ActiveSameDestination }).ToList()
        };

        private static DateTime GiftingDayStart
        {
            get
            {
                var reset = DateTime.UtcNow.Date.AddHours(SocialContent.GiftingResetUtcHour);
                return DateTime.UtcNow >= reset ? reset : reset.AddDays(-1);
            }
        }

        private bool GivenToday(int sender, int recipient, SocialGiftRequestType type) =>
            _giftsGiven.TryGetValue((sender, recipient, type), out var when) && when >= GiftingDayStart;

        private void Give(int sender, int recipient, SocialGiftRequestType type)
        {
            _giftsGiven[(sender, recipient, type)] = DateTime.UtcNow;
            InboxOf(recipient).Add(new SocialGiftDto { Id = Guid.NewGuid().ToString("N"), SenderUserId = sender, RecipientUserId = recipient, CreatedDateTime = DateTime.UtcNow, SocialGiftRequestType = type });
        }

        /// <summary>A gift to a friend, once a gifting day; it answers the friend's request for one, if any.</summary>
        private void SendGift(Account user, int friendId)
        {
            if (!FriendsOf(user.Id).ContainsKey(friendId)) throw Fail(GameErrors.Social.CannotGiftNonFriend);
            if (GivenToday(user.Id, friendId, SocialGiftRequestType.GiftSend)) throw Fail(GameErrors.Social.CannotRepeatFriendRequest);
            Give(user.Id, friendId, SocialGiftRequestType.GiftSend);
            InboxOf(user.Id).RemoveAll(g => g.SenderUserId == friendId && g.SocialGiftRequestType == SocialGiftRequestType.GiftRequest);
        }

        /// <summary>Opens gifts from the inbox: each is a bronze gift box, credited.</summary>
        private OpenGiftsResponse OpenGifts(Account user, IList<SocialGiftDto> gifts)
        {
            var adjustments = gifts.Select(g => new LineItemAdjustmentDto { CommodityKey = SocialContent.GiftCommodityKey, Quantity = SocialContent.QuantityPerGift }).ToList();
            user.Adjust(adjustments);
            InboxOf(user.Id).RemoveAll(gifts.Contains);
            return new OpenGiftsResponse { Adjustments = adjustments, OpenedGifts = gifts.ToList() };
        }

        private static string ConversationId(int one, int other) => Math.Min(one, other) + "-" + Math.Max(one, other);

        /// <summary>The messages between two accounts that the first has not cleared, oldest first.</summary>
        private IEnumerable<Message> Conversation(int user, int other)
        {
            var id = ConversationId(user, other);
            var cleared = _clearedUpTo.TryGetValue((user, id), out var c) ? c : 0;
            return _messages.Where(m => m.ConversationId == id && m.Id > cleared);
        }

        private long LastMessageId(int user, int other) => _messages.Where(m => m.ConversationId == ConversationId(user, other)).Select(m => m.Id).DefaultIfEmpty(0).Max();

        /// <summary>Challenges: each a game between two accounts, as its players' clients build it.</summary>
        private readonly Dictionary<string, TurnBasedGame> _challenges = new Dictionary<string, TurnBasedGame>();
        /// <summary>Per challenge, the players who have been shown its results, those who claimed their winnings and those who hid it.</summary>
        private readonly Dictionary<string, HashSet<int>> _resultsShown = new Dictionary<string, HashSet<int>>();
        private readonly Dictionary<string, HashSet<int>> _winningsClaimed = new Dictionary<string, HashSet<int>>();
        private readonly Dictionary<string, HashSet<int>> _challengesHidden = new Dictionary<string, HashSet<int>>();

        /// <summary>
        /// Challenges (head to head): the challenger plays a round at the game's puzzle, then the challenged player
        /// plays the same puzzle in a start of its own; the higher score wins. Each turn sends the commands its client
        /// applied to the game (GameProgressManager's), which the server applies to its copy in the same way.
        /// </summary>
        private void ChallengeRoutes()
        {
            On("POST", "turnbasedasync-v2/list", c =>
            {
                c.Read<TurnBasedGameListRequest>();
                var games = _challenges.Values.Where(g => g.PlayerIds.Contains(c.User.Id)).ToList();
                var hidden = games.Where(g => SetOf(_challengesHidden, g.GameId).Contains(c.User.Id)).ToList();
                return new TurnBasedGameList
                {
                    ShowGames = games.Except(hidden).Select(g => ListItemOf(ChallengeFor(c.User, g))).ToList(),
                    HideGameIds = hidden.Select(g => g.GameId).ToList(),
                    Users = games.Except(hidden).SelectMany(g => g.Players).Where(p => p.UserId != c.User.Id).GroupBy(p => p.UserId)
                        .ToDictionary(p => p.Key, p => (Player)PlayerOf(_accounts.ById(p.Key)))
                };
            });
            On("POST", "turnbasedasync-v2/v2", c => new CreateGameResponse { Game = ChallengeFor(c.User, CreateChallenge(c.User, c.Read<TurnBasedGameCreateRequest>())) });
            On("GET", "turnbasedasync-v2/{id}", c => ChallengeFor(c.User, ChallengeOf(c.User, c.Arg(0))));
            On("POST", "turnbasedasync-v2/{id}", c =>
            {
                var request = c.Read<TurnCreateRequest>();
                var game = ChallengeOf(c.User, c.Arg(0));
                if (request.GameId != game.GameId) throw Fail(Errors.Turns.GameMismatch);
                if (game.IsGameOver) throw Fail(Errors.Turns.GameNotPlayable);
                if (game.CurrentPlayerId != c.User.Id) throw Fail(Errors.Turns.NotYourTurn);
                if (request.Version != game.Version) throw Fail(Errors.Turns.StateVersionOutOfSync);
                foreach (var command in request.Commands ?? new List<string[]>()) Apply(c.User, game, command);
                game.Version++;
                game.LastTurnDate = DateTime.UtcNow;
                return ChallengeFor(c.User, game);
            });
            On("GET", "turnbasedasync-v2/{id}/showgameresults", c => { SetOf(_resultsShown, ChallengeOf(c.User, c.Arg(0)).GameId).Add(c.User.Id); });
            On("GET", "turnbasedasync-v2/{id}/hide", c => { SetOf(_challengesHidden, ChallengeOf(c.User, c.Arg(0)).GameId).Add(c.User.Id); });
            // The winnings of a game over: the player's score in the game's H2H currency, times its rivalry multiplier; once.
            On("POST", "turnbasedasync-v2/{id}/bonus", c =>
            {
                c.Read<EndBonusRoundRequest>();
                var game = ChallengeOf(c.User, c.Arg(0));
                if (!game.IsGameOver || !SetOf(_winningsClaimed, game.GameId).Add(c.User.Id)) throw Fail(GameErrors.Turns.NotEligibleForBonusRoundPlay);
                var prize = new Prize(CommodityKeys.H2HCurrency, (int)Math.Ceiling(game.Players[game.GetPlayerIndex(c.User.Id)].Score * game.Config.RivalryScoreMultiplier));
                if (prize.Quantity > 0) c.User.Adjust(new[] { new LineItemAdjustmentDto { CommodityKey = prize.CommodityKey, Quantity = prize.Quantity } });
                return new EndBonusRoundResponse { PrizesWon = new List<Prize> { prize } };
            });
        }

        /// <summary>A challenge from the player to the opponent the request names: the challenger's turn first, at a puzzle dealt to it.</summary>
        private TurnBasedGame CreateChallenge(Account user, TurnBasedGameCreateRequest request)
        {
            var opponent = request.OpponentUserId is int id ? _accounts.ById(id) ?? throw Fail(Errors.Games.OpponentNameNotFound) : throw Fail(Errors.General.ParameterValidationFailed);
            if (opponent == user) throw Fail(Errors.Games.CannotPlaySelf);
            if (Blocked(opponent.Id, user.Id)) throw Fail(Errors.Games.UserHasBlockedYou);
            var gameId = Guid.NewGuid().ToString("N");
            var game = new TurnBasedGame
            {
                GameId = gameId, PlayerIds = new List<int> { user.Id, opponent.Id }, Players = new List<TurnBasedPlayer> { new TurnBasedPlayer(PlayerOf(user)), new TurnBasedPlayer(PlayerOf(opponent)) },
                CurrentTurn = 1, CurrentPlayerId = user.Id, StartContext = request.StartContext, Status = GameStatus.Requested, StartDate = DateTime.UtcNow,
                TutorialType = request.TutorialType,
                Round = new StandardRound { RoundId = gameId + "-standard", Puzzle = Deal(user, PuzzleType.StandardRound, null), Wheel = ShowContent.Wheel(ShowContent.StandardWheelId) },
                Config = SocialContent.ChallengeConfig(), LootConfig = ShowContent.LootConfig(_random.Next()), PrizeWedgeLootConfigs = new List<WedgeLootConfigDto>(),
                Messages = new List<Message>()
            };
            _challenges[gameId] = game;
            return game;
        }

        private TurnBasedGame ChallengeOf(Account user, string id) =>
            _challenges.TryGetValue(id, out var game) ? game.PlayerIds.Contains(user.Id) ? game : throw Fail(Errors.Games.NotYourGame) : throw Fail(Errors.Games.InvalidGameId);

        /// <summary>The game as the player sees it: whether its results have been shown to that player.</summary>
        private TurnBasedGame ChallengeFor(Account user, TurnBasedGame game)
        {
            game.ShowedGameResults = SetOf(_resultsShown, game.GameId).Contains(user.Id);
            return game;
        }

        private static TurnBasedGameListItem ListItemOf(TurnBasedGame g) => new TurnBasedGameListItem
        {
            PlayerIds = g.PlayerIds, GameId = g.GameId, CurrentTurn = g.CurrentTurn, CurrentPlayerId = g.CurrentPlayerId, StartContext = g.StartContext, Status = g.Status,
            StartDate = g.StartDate, LastTurnDate = g.LastTurnDate, ResigningPlayerId = g.ResigningPlayerId, WinningPlayerId = g.WinningPlayerId, EndDate = g.EndDate,
            Version = g.Version, TutorialType = g.TutorialType, ShowedGameResults = g.ShowedGameResults
        };

        private static HashSet<int> SetOf(Dictionary<string, HashSet<int>> sets, string id) => sets.TryGetValue(id, out var set) ? set : sets[id] = new HashSet<int>();

        private static readonly Regex PlayerSelector = new Regex(@"^Players\[(\d)\]\.(.+)$");

        /// <summary>
        /// One command of a turn, as GameProgressManager makes it: set a value, push a score, a turn or a prize (a prize
        /// is credited, if the game's loot can give it), or run TurnOver (the other player's turn) or GameOver (the
        /// status and winner the client worked out).
        /// </summary>
        private void Apply(Account user, TurnBasedGame game, string[] command)
        {
            var match = PlayerSelector.Match(command.Length > 1 ? command[1] : "");
            var player = match.Success && int.Parse(match.Groups[1].Value) < game.Players.Count ? game.Players[int.Parse(match.Groups[1].Value)] : null;
            if (player != null && player.UserId != user.Id) throw Fail(Errors.Turns.InvalidStateTransition);
            var round = player == null ? null : player.Round ?? (player.Round = new TurnBasedRoundResult());
            switch ((command[0], player == null ? command[1] : match.Groups[2].Value))
            {
                case ("set", "Status"): game.Status = (GameStatus)Enum.Parse(typeof(GameStatus), command[2]); break;
                case ("set", "LocationKey"): player.LocationKey = new LocationKey(int.Parse(command[2])); break;
                case ("set", "Round.DeviceId"): round.DeviceId = command[2]; break;
                case ("set", "Round.Score"): round.Score = int.Parse(command[2]); break;
                case ("rpush", "Scores"): player.Score = int.Parse(command[2]); break;
                case ("xrpush", "Round.Turns"): round.Turns.Add(JsonConvert.DeserializeObject<MeldeVex.Common.Models.Turn.Turn>(command[2])); break;
                case ("xrpush", "Round.Prizes"):
                    var prize = JsonConvert.DeserializeObject<Prize>(command[2]);
                    CheckPrizes(new Show { LootConfig = game.LootConfig }, new[] { prize });
                    round.Prizes.Add(prize);
                    player.TotalPrizesEarned.Add(prize);
                    user.Adjust(new[] { new LineItemAdjustmentDto { CommodityKey = prize.CommodityKey, Quantity = prize.Quantity } });
                    break;
                case ("exec", "TurnOver"):
                    game.CurrentTurn++;
                    game.CurrentPlayerId = game.GetOtherPlayer(user.Id).UserId;
                    break;
                case ("exec", "GameOver"):
                    game.Status = (GameStatus)Enum.Parse(typeof(GameStatus), command[2]);
                    game.WinningPlayerId = int.Parse(command[3]);
                    game.EndDate = DateTime.UtcNow;
                    break;
                default: throw Fail(Errors.Turns.InvalidStateTransition);
            }
        }
    }
}
