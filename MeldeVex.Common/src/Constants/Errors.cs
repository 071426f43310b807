/*
 * Defines error values grouped by feature area in nested static classes. Each value is an Error
 * built from a negative numeric code, a message and an HttpStatusCode. Most values are fields set
 * once, when their nested class is first used, so every use gets the same instance. Most areas
 * take their own block of a thousand codes, such as -13000 for show records and -16000 for user
 * login, and number their values upward inside it. GetHttpError and MissingGiftBoxConfig build a
 * new Error on each call instead.
 */
using System.Net;
using TorneVik.Common;

namespace MeldeVex.Common.Constants
{
    //ALL Error codes (from all teams) go in this one file, to track the avail space in the range
    //Ranges are arbitrary deliniations per team (and now per game?)

    public static class Errors
    {
        /// <summary>
        /// Errors not tied to one feature, in the -10000 block. Every Error that GetHttpError makes
        /// shares HttpErrorCode, -10005.
        /// </summary>
        public static class General
        {
            //HttpErrors aren't unique but since it's only used when those codes don't 
            //match the meaning of the service, not a problem.
            public static readonly int HttpErrorCode = -10005;

            /// <summary>
            /// Add the int from the Https statuscode that comes back (if the implementation reads it off a response.. not always)
            /// </summary>
            /// <param name="statusCode"></param>
            /// <returns></returns>
            public static Error GetHttpError(HttpStatusCode statusCode)
            {
                // Concatenating the enum gives its name for defined values, so
                // HttpStatusCode.NotFound yields the message "Http Error NotFound", while an
                // undefined value such as 599 yields "Http Error 599". The status is passed on
                // unchanged and the code is always -10005.
                return new Error(HttpErrorCode, "Http Error " + statusCode, statusCode);
            }

            public static Error NetworkingError = new Error(-10000, "Networking Error", HttpStatusCode.NotFound);
            public static Error SerializationError = new Error(-10001, "Serialization Error", HttpStatusCode.OK);

            //error code covering cases when the subrequest returns an error code, which the main request needs to tell the client.
            //Ex: in TournamentLeagueEndOfSeasonGiftCollect.cs
            public static Error DependentRequestFailed = new Error(-10002, "Dependee response failed", HttpStatusCode.ExpectationFailed);

            //error code to indicate the user cancelled the operation
            //Ex: on DeviceVerify when the user cancels the login operation on iOS
            public static Error UserCancelledOperation = new Error(-10003, "User cancelled the current operation", HttpStatusCode.BadRequest);

            //error code to indicate the server call is already in execution and cannot be run again
            //Ex: when Spin Wheel is already in progress and another request is made by the iPhone to make Spin Wheel call
            public static Error ServerCallAlreadyExecuting =
                new Error(-10004, "Server call already in progress. Aborting redundant call.", HttpStatusCode.BadRequest);
        }


        /// <summary>
        /// Only -12005 is used in this block. Its message refers to a Three Strikes Round puzzle
        /// id.
        /// </summary>
        public static class Puzzles
        {
            //Todays Puzzle service
            public static Error NoTodaysPuzzle = new Error(-12005, "No Three Strikes Round Puzzle available with the given id", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Show record and show request validation errors, numbered in sequence from -13000 to
        /// -13006, all with status BadRequest.
        /// </summary>
        public static class Show
        {
            //ShowDoc service
            public static Error MissingTossUpRoundRecordData = new Error(-13000, "Toss up round record data is missing.", HttpStatusCode.BadRequest);
            public static Error MissingStandardRoundRecordData = new Error(-13001, "Standard round record data is missing.", HttpStatusCode.BadRequest);
            public static Error MissingBonusRoundRecordData = new Error(-13002, "Bonus round record data is missing.", HttpStatusCode.BadRequest);
            public static Error InvalidTossUpRoundRecordData = new Error(-13003, "Invalid Toss up round record.", HttpStatusCode.BadRequest);
            public static Error InvalidLocationId = new Error(-13004, "Invalid location id", HttpStatusCode.BadRequest);
            public static Error InvalidShowResponse = new Error(-13005, "This show response is invalid.", HttpStatusCode.BadRequest) ;
            public static Error InvalidShowEndRequest = new Error(-13006, "This show end request is invalid.", HttpStatusCode.BadRequest) ;
        }

        /// <summary>
        /// Purchase errors, -14000 to -14002, all with status BadRequest. A cancelled purchase has
        /// its own code here, separate from General.UserCancelledOperation at -10003.
        /// </summary>
        public static class Purchases
        {
            //Purchase/Topup service
            public static Error UserCancelledPurchase = new Error(-14000, "User cancelled purchase", HttpStatusCode.BadRequest);
            public static Error GeneralPurchaseError = new Error(-14001, "General purchase error", HttpStatusCode.BadRequest);
            public static Error RestoreFailed = new Error(-14002, "Failed to restore purchases", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Holds the -15000 block. It is separate from Puzzles.NoTodaysPuzzle, which sits at
        /// -12005.
        /// </summary>
        public static class TodaysPuzzle
        {
            public static Error UserHasAlreadyPlayed = new Error(-15000, "User has already played Todays Puzzle", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Login and user errors from -16000 to -16007 for GameCenter, GameCircle and GooglePlay,
        /// with UserNotLoggedIn at -16004, all with status BadRequest.
        /// </summary>
        public static class Users
        {
            public static Error GameCenterLoginFailed = new Error(-16000, "Failed to login to GameCenter.", HttpStatusCode.BadRequest);
            public static Error GameCircleInitializationFailed = new Error(-16001, "Failed to initialize GameCircle.", HttpStatusCode.BadRequest);
            public static Error GameCircleAutoLoginFailed = new Error(-16002, "Failed to auto-login to GameCircle.", HttpStatusCode.BadRequest);
            public static Error GameCircleUserRequestFailed = new Error(-16003, "Failed to get user info from GameCircle.", HttpStatusCode.BadRequest);
            public static Error UserNotLoggedIn = new Error(-16004, "User is not logged in.", HttpStatusCode.BadRequest);
            public static Error GooglePlayNotSupported = new Error(-16005, "GooglePlay not supported.", HttpStatusCode.BadRequest);
            public static Error GooglePlayUserAuthFailed = new Error(-16006, "GooglePlay authentication process failed or cancelled.", HttpStatusCode.BadRequest);
            public static Error GooglePlayUserTokenFailed = new Error(-16007, "GooglePlay token acquisition process failed", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// The -18000 block, with one value reporting that no tournament season is active.
        /// </summary>
        public static class TournamentLeagues
        {
            public static Error NoActiveSeasons =
                new Error(-18000, "No active Tournament Season", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Facebook profile errors from -19000 to -19005: the profile request, an invalid profile,
        /// missing picture data, a missing picture URL, a missing name and a failed API call, all
        /// with status BadRequest.
        /// </summary>
        public static class FacebookRequests
        {
            public static Error ProfileRequestFailed =
                new Error(-19000, "Could not get Facebook Profile", HttpStatusCode.BadRequest);
            public static Error InvalidProfile =
                new Error(-19001, "Invalid Facebook Profile", HttpStatusCode.BadRequest);
            public static Error MissingPictureData =
                new Error(-19002, "Picture Data not found in Facebook Profile", HttpStatusCode.BadRequest);
            public static Error MissingPictureUrl =
                new Error(-19003, "Picture not found in Facebook Profile", HttpStatusCode.BadRequest);
            public static Error MissingName =
                new Error(-19004, "Name not found in API request", HttpStatusCode.BadRequest);
            public static Error ApiCallFail =
                new Error(-19005, "Facebook API call returned with error", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// The -20000 block, for a picture that could not be fetched from a URL.
        /// </summary>
        public static class Pictures
        {
            public static Error PictureDownloadFailed =
                new Error(-20000, "Could not get Picture from URL", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// The -21000 block, for a game not eligible for bonus round play.
        /// </summary>
        public static class Turns
        {
            public static Error NotEligibleForBonusRoundPlay =
                new Error(-21000, "This game is not eligible for bonus round play", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// error codes related to endpoints doing things with collectible rewards
        /// </summary>
        public static class CollectibleRewards
        {
            /// <summary>
            /// NoCompleteSet (-22000) refuses an exchange of a set that lacks collectibles.
            /// FailedToCreditSomeRewards (-22001) reports that some rewards of a set exchange were
            /// not credited.
            /// </summary>
            public static Error NoCompleteSet =
                new Error(-22000, "Failed attempt to exchange complete set with missing collectibles for reward", HttpStatusCode.BadRequest);
            public static Error FailedToCreditSomeRewards =
                new Error(-22001, "Failed to credit some rewards for Collectible Set exchange", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Error codes related to world tour league endpoints
        /// </summary>
        public static class WorldTourLeague
        {
            /// <summary>
            /// The -23000 block mixes statuses. Lookups that find no season, player or league
            /// (-23001 to -23003) and the level check at -23004 use NotFound. The bad configuration
            /// id, the cycle count and the unassigned league cases use BadRequest.
            /// </summary>
            public static Error InvalidLeagueConfigId =
                new Error(-23000, "Invalid League Season configuration - LeagueConfigId not found", HttpStatusCode.BadRequest);
            public static Error SeasonNotFound =
                new Error(-23001, "Requested seasonId not found", HttpStatusCode.NotFound);
            public static Error PlayerNotFound =
                new Error(-23002, "Requested league season player not found", HttpStatusCode.NotFound);
            public static Error LeagueNotFound =
                new Error(-23003, "Requested league Id not found in season configuration", HttpStatusCode.NotFound);
            public static Error PlayerDoesNotMeetLevelRequirement
                = new Error(-23004, "The current player does not meet the level requirement for world tour leagues", HttpStatusCode.NotFound);
            public static Error CycleIdCanNotSurpassCyclesCount
                = new Error(-23005, "Current CycleId can't surpass a cycles count", HttpStatusCode.BadRequest);
            public static Error PlayerLeagueUnassigned
                = new Error(-23006, "The player has not scored points in this cycle yet, and has no league",
                    HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Error codes related to puzzle share endpoints
        /// </summary>
        public static class PuzzleShare
        {
            /// <summary>
            /// This block starts at -24001, not -24000.
            /// </summary>
            public static Error AlreadyCompleted =
                new Error(-24001, "Already completed shared puzzle", HttpStatusCode.BadRequest);

            public static Error InvalidPuzzle =
                new Error(-24002, "Invalid puzzle", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// The -25000 block, for a ticket recharge time rejected as invalid.
        /// </summary>
        public static class Ticket
        {
            /// <summary>
            /// error codes related to PlayerTicketService
            /// </summary>
            public static Error InvalidTime
                = new Error(-25000,
                    "The ticket's recharge time is invalid, client time may not be synced with server",
                    HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Error codes related to Fast Play flows
        /// </summary>
        public static class FastPlay
        {
            /// <summary>
            /// PuzzlePoolAbsent carries InternalServerError and UserSeenAllPuzzles carries
            /// NotFound. Both are numbered from -26001.
            /// </summary>
            public static Error PuzzlePoolAbsent
                = new Error(-26001, "Fast play puzzle pool has not been initialized at time of request.",
                    HttpStatusCode.InternalServerError);

            public static Error UserSeenAllPuzzles =
                new Error(-26002, "User has already seen all puzzles in fast play pool at time of request.",
                    HttpStatusCode.NotFound);
        }

        /// <summary>
        /// Error codes related to Head to Head flows
        /// </summary>
        public static class HeadToHead
        {
            /// <summary>
            /// NoMetaGameRankConfig (-27001) is a configuration problem with status
            /// InternalServerError; the other two carry BadRequest.
            /// </summary>
            public static Error NoMetaGameRankConfig
                = new Error(-27001, "Bad or missing Head to Head meta game rank config",
                    HttpStatusCode.InternalServerError);

            public static Error PlayerMissingRankShard
                = new Error(-27002, "The player has not scored points in this cycle yet, and has no rank leaderboard shard",
                    HttpStatusCode.BadRequest);

            public static Error PrizesAlreadyCollected
                = new Error(-27003, "A request was made to collect prizes on a game already finalized.", 
                    HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Error codes related to the Social flows
        /// </summary>
        public static class Social
        {
            /// <summary>
            /// Numbered -28001 to -28008. The two lookups of a missing friend request or gift send
            /// request carry NotFound; the rest carry BadRequest.
            /// </summary>
            public static Error FriendRequestDoesNotExist
                = new Error(-28001, "Bad or missing friend request",
                    HttpStatusCode.NotFound);

            public static Error CannotBefriendSelf
                = new Error(-28002, "Cannot make friend request to self",
                    HttpStatusCode.BadRequest);

            public static Error FriendRequestUpdateStateMismatch
                = new Error(-28003, "Request does not apply to friend request state",
                    HttpStatusCode.BadRequest);

            public static Error CannotAcceptNewFriendsAtMax
                = new Error(-28004, "The user already has max friends, cannot accept new invites",
                    HttpStatusCode.BadRequest);

            public static Error GiftSendRequestDoesNotExist
                = new Error(-28005, "Bad or missing gift send request",
                    HttpStatusCode.NotFound);

            public static Error CannotRepeatFriendRequest
                = new Error(-28006, "Cannot repeat a friend request",
                    HttpStatusCode.BadRequest);

            public static Error CannotGiftNonFriend
                = new Error(-28007, "Cannot send gifts to non-friends",
                    HttpStatusCode.BadRequest);

            public static Error CannotOpenNonGift
                = new Error(-28008, "Cannot open non-gifts",
                    HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Error codes related to the Crafting flows
        /// </summary>
        public static class Crafting
        {
            /// <summary>
            /// Code -29001, for a Ftue recipe whose ingredients were already redeemed.
            /// </summary>
            public static Error FtueRecipeAlreadyRedeemed
                = new Error(-29001, "Ftue recipe ingredients already redeemed",
                    HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Error codes related to the CategoryBoost flows
        /// </summary>
        public static class CategoryBoost
        {
            /// <summary>
            /// Every Category Boost error carries status Forbidden, unlike the BadRequest used by
            /// most other areas.
            /// </summary>
            public static Error CategoryBoostNotAllowed
                = new Error(-28001, "Category Boost feature is not allowed",
                    HttpStatusCode.Forbidden);

            public static Error PlayerDoesNotMeetLevelRequirement
                = new Error(-28002, "Player level is too low to use Category Boost",
                    HttpStatusCode.Forbidden);
            
            public static Error TooManyCategoryBoost
                = new Error(-28003, "Too many category changes",
                    HttpStatusCode.Forbidden);

            public static Error AvailablePuzzlesNotExist
                = new Error(-28004, "Available puzzles do not exist",
                    HttpStatusCode.Forbidden);
        }

        public static class GiftBox
        {
            /// <summary>
            /// Builds a new Error on each call with the key in its message. For example,
            /// "GiftBox.Gold" gives "Missing GiftBox config for the requested GiftBox commodityKey:
            /// GiftBox.Gold" with code -30001 and status InternalServerError. A null key leaves the
            /// text after the colon empty.
            /// </summary>
            public static Error MissingGiftBoxConfig(string commodityKey)
                => new Error(-30001,
                    $"Missing GiftBox config for the requested GiftBox commodityKey: {commodityKey}", HttpStatusCode.InternalServerError);
        }
    }
}
