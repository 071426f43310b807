/*
 * Gathers the service's error values into one static class, Errors, with a nested static class per
 * feature area. Each public field holds an Error built from a numeric code, a message and an
 * HttpStatusCode. A nested class sets its fields once, in the order written, no later than the
 * first read of one of them, and every reader then gets that same instance. General uses negative
 * codes, and the feature areas use positive codes, mostly grouped in blocks of a thousand or more
 * per area. Three methods build a new Error on each call: one takes the status from the caller,
 * one copies an exception's message, and one appends text to an existing error's message.
 */
using System;
using System.Net;

namespace TorneVik.Common
{
    // ReSharper disable UnusedMember.Global
    public static class Errors
    {
        #region General

        /// <summary>
        /// Holds the failures that belong to no single feature, coded from -1 down to -24, with -24
        /// produced by the method below. The statuses do not follow one pattern, so check each
        /// value before relying on its status: Unauthorized answers 403 Forbidden rather than 401,
        /// UserNotFound answers 500, TooManyRequests answers 400, and RateLimitExceeded takes its
        /// status from the caller.
        /// </summary>
        public static class General
        {
            /// <summary>
            /// Each call builds a new Error because the status varies, while the code -24 and the
            /// message stay fixed. The int is cast straight to HttpStatusCode, and a C# enum cast
            /// does no range check, so any integer is accepted. For example, 503 gives
            /// HttpStatusCode.ServiceUnavailable, and a number with no named member still becomes
            /// an enum value holding that number.
            /// </summary>
            public static Error RateLimitExceeded(int statusCode) => new Error(-24, "Slow down.", (HttpStatusCode) statusCode);
            /// <summary>
            /// The fields from here on are shared instances created by General's static
            /// initialization, so every reader of InternalServerError gets the same Error object.
            /// </summary>
            public static Error InternalServerError = new Error(-1, "Internal server error", HttpStatusCode.InternalServerError);
            public static Error ParameterValidationFailed = new Error(-2, "Parameter validation failed", HttpStatusCode.BadRequest);
            public static Error EntityNotFound = new Error(-3, "Requested entity not found", HttpStatusCode.NotFound);
            public static Error Unauthorized = new Error(-4, "Unauthorized", HttpStatusCode.Forbidden);
            /// <summary>
            /// Unlike EntityNotFound, which answers 404, a missing user is reported with 500
            /// InternalServerError.
            /// </summary>
            public static Error UserNotFound = new Error(-5, "Unable to find user.", HttpStatusCode.InternalServerError);
            public static Error MissingPostData = new Error(-6, "Required post data missing.", HttpStatusCode.BadRequest);
            public static Error UpgradeRequired = new Error(-7, "You must upgrade the app to continue playing.", HttpStatusCode.BadRequest);
            /// <summary>
            /// This value and the next both concern request signatures and both answer 400, so only
            /// the codes -8 and -9 tell a missing or bad signature apart from a client that cannot
            /// sign at all.
            /// </summary>
            public static Error RequestMustBeSigned = new Error(-8, "Request signature missing or invalid.", HttpStatusCode.BadRequest);
            public static Error RequestMustBeSignedAndClientIsUnable = new Error(-9, "Request signature is required and current client does not have this capability.", HttpStatusCode.BadRequest);
            /// <summary>
            /// Maintenance is the only field in General with 503 ServiceUnavailable, although
            /// RateLimitExceeded can also produce that status if the caller passes it.
            /// </summary>
            public static Error Maintenance = new Error(-10, "The service is currently under maintenance. Please try again later.", HttpStatusCode.ServiceUnavailable);
            public static Error ApplicationNotSupported = new Error(-11, "This endpoint does not support your application.", HttpStatusCode.Forbidden);
            /// <summary>
            /// EntityConflict is the only General field that answers 409 Conflict.
            /// </summary>
            public static Error EntityConflict = new Error(-12, "The entity could not be modified because it has already been modified.", HttpStatusCode.Conflict);
            /// <summary>
            /// TooManyRequests has a fixed 400 status and code -13, while RateLimitExceeded has
            /// code -24 and the caller's status; the two are separate codes for callers that switch
            /// on the code.
            /// </summary>
            public static Error TooManyRequests = new Error(-13, "The request has been performed too many times. Try again later.", HttpStatusCode.BadRequest);
            public static Error SerializationError = new Error(-14, "Error serializing data", HttpStatusCode.BadRequest);
            public static Error NetworkingError = new Error(-15, "Error connecting to the network", HttpStatusCode.BadRequest);
            /// <summary>
            /// DependentRequestFailed is the only value in this file that uses 417
            /// ExpectationFailed.
            /// </summary>
            public static Error DependentRequestFailed = new Error(-16, "Dependee response failed", HttpStatusCode.ExpectationFailed);
            public static Error UserCancelledOperation = new Error(-17, "User cancelled the current operation", HttpStatusCode.BadRequest);
            public static Error ServerCallAlreadyExecuting = new Error(-18, "Server call already in progress. Aborting redundant call.", HttpStatusCode.BadRequest);
            public static Error NetworkRequestTimedOut = new Error(-19, "Network request timed out.", HttpStatusCode.BadRequest);
            public static Error ResponseSignatureValidationFailed = new Error(-20, "The response signature is either missing or invalid.", HttpStatusCode.BadRequest);
            public static Error NoDebugPermission = new Error(-21, "User does not have debug permissions.", HttpStatusCode.Forbidden);
            public static Error RequestMustBeEncrypted = new Error(-22, "Request must be encrypted.", HttpStatusCode.BadRequest);
            /// <summary>
            /// ApiDeprecated is the only value in this file that uses 410 Gone.
            /// </summary>
            public static Error ApiDeprecated = new Error(-23, "Api has been deprecated.", HttpStatusCode.Gone);
        }

        #endregion

        #region Specific

        #region Parameters

        /// <summary>
        /// Parameter errors fill the 1000 block, split by hundreds. Codes 1001 to 1005 are invalid
        /// identifiers answered with 404 NotFound, 1101 and 1102 are invalid enum values answered
        /// with 400, and 1201 is a rejected client version, also answered with 400.
        /// </summary>
        public static class Parameters
        {
            /// <summary>
            /// This instance (1001, 404) is separate from Games.InvalidGameId (5106, 400). The
            /// enclosing class a caller names decides which code and status it gets.
            /// </summary>
            public static Error InvalidGameId = new Error(1001, "Invalid GameId", HttpStatusCode.NotFound);
            public static Error InvalidPlayerId = new Error(1002, "Invalid PlayerId", HttpStatusCode.NotFound);
            public static Error InvalidGameType = new Error(1003, "Invalid GameType", HttpStatusCode.NotFound);
            public static Error InvalidUserId = new Error(1004, "Invalid UserId", HttpStatusCode.NotFound);
            public static Error InvalidRecipientId = new Error(1005, "Invalid RecipientId", HttpStatusCode.NotFound);
            public static Error InvalidGamesEnum = new Error(1101, "Invalid game enum value", HttpStatusCode.BadRequest);        // 1000's: Parameter Errors
            public static Error InvalidMediumEnum = new Error(1102, "Invalid medium enum value", HttpStatusCode.BadRequest);        // 1000's: Parameter Errors
            public static Error InvalidClientVersion = new Error(1201, "Specified client version is not allowed", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Users

        /// <summary>
        /// Sign-up and account-linking failures use codes 2001 to 2017 with no gaps. Most answer
        /// 400; NoSsoEmail answers 404, and the two account-recovery-link errors answer 403
        /// Forbidden.
        /// </summary>
        public static class Users
        {
            // 2000's: Users
            public static Error UsernameInUse = new Error(2001, "Username in use.", HttpStatusCode.BadRequest);
            public static Error EmailInUse = new Error(2002, "Email in use", HttpStatusCode.BadRequest);
            public static Error InvalidUsername = new Error(2003, "Invalid username", HttpStatusCode.BadRequest);
            /// <summary>
            /// Shares its name with Facebook.InvalidAccessToken but is a separate value: code 2004
            /// with 400 here, against 8001 with 403 there.
            /// </summary>
            public static Error InvalidAccessToken = new Error(2004, "Invalid Facebook access token", HttpStatusCode.BadRequest);
            public static Error FacebookAccessTokenRequired = new Error(2005, "A Facebook access token is required", HttpStatusCode.BadRequest);
            public static Error InvalidFacebookId = new Error(2006, "Invalid Facebook ID", HttpStatusCode.BadRequest);
            public static Error NoSsoEmail = new Error(2007, "Could not get email address for token.", HttpStatusCode.NotFound);
            public static Error InvalidEmailAddress = new Error(2008, "Invalid email address.", HttpStatusCode.BadRequest);
            public static Error UnableToVerifyGameCenterIdentity = new Error(2009, "Unable to verify Game Center identity.", HttpStatusCode.BadRequest);
            public static Error InvalidGameCenterIdentity = new Error(2010, "Game Center identity is invalid", HttpStatusCode.BadRequest);
            public static Error GameCenterPlayerIdInUse = new Error(2011, "Game Center playerId is in use", HttpStatusCode.BadRequest);
            public static Error InvalidAmazonAccessToken = new Error(2012, "Invalid Amazon access token", HttpStatusCode.BadRequest);
            public static Error InvalidGooglePlayGameAccessToken = new Error(2013, "Invalid Google Play Game token", HttpStatusCode.BadRequest);
            public static Error GooglePlayGamePlayerIdInUse = new Error(2014, "Google Play Game playerId is in use", HttpStatusCode.BadRequest);
            public static Error PasswordChangeFailure = new Error(2015, "Failed to change password", HttpStatusCode.BadRequest);
            /// <summary>
            /// The recovery-link values use separate codes, 2016 for invalid and 2017 for expired,
            /// both with 403, so the code is the only thing that tells them apart.
            /// </summary>
            public static Error InvalidAccountRecoveryLink = new Error(2016, "The specified account recovery link is invalid.", HttpStatusCode.Forbidden);
            public static Error ExpiredAccountRecoveryLink = new Error(2017, "The specified account recovery link is expired.", HttpStatusCode.Forbidden);
        }

        #endregion

        #region Messages

        /// <summary>
        /// Message-sending failures use codes 3001 to 3007, and every one of them answers 400
        /// BadRequest.
        /// </summary>
        public static class Messages
        {
            public static Error EmptyMessage = new Error(3001, "Message text required", HttpStatusCode.BadRequest);
            public static Error EmptyUnreadCount = new Error(3002, "unreadCount required", HttpStatusCode.BadRequest);
            /// <summary>
            /// Has the same name as Games.UserHasBlockedYou but code 3003 instead of 5103, so the
            /// code shows whether a block stopped a message or a game.
            /// </summary>
            public static Error UserHasBlockedYou = new Error(3003, "The user has blocked you.", HttpStatusCode.BadRequest);
            public static Error UnknownRecipient = new Error(3004, "The specified recipient is unknown.", HttpStatusCode.BadRequest);
            public static Error UnsupportedMimeType = new Error(3005, "The mime type specified is unsupported.", HttpStatusCode.BadRequest);
            public static Error InvalidMessageAttachment = new Error(3006, "The message attachment is invalid.", HttpStatusCode.BadRequest);
            public static Error CannotMessageSelf = new Error(3007, "You cannot message yourself.", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Sessions

        /// <summary>
        /// Login and session failures are split by range: 4001 to 4003 for credentials and access
        /// tokens, 4010 to 4012 for platform identity, and 4101 to 4103 for session tokens. All
        /// answer 403, except the two no-account cases (4003 and 4010), which answer 404, and the
        /// V2 value, which answers 500.
        /// </summary>
        public static class Sessions
        {
            public static Error InvalidLogin = new Error(4001, "Invalid username or password", HttpStatusCode.Forbidden);
            public static Error SsoTokenInvalid = new Error(4002, "The access token supplied is invalid.", HttpStatusCode.Forbidden);
            public static Error SsoTokenHasNoAccount = new Error(4003, "The access token supplied has no account.", HttpStatusCode.NotFound);
            public static Error GameCenterPlayerIdHasNoAccount = new Error(4010, "The Game Center player ID supplied has no account.", HttpStatusCode.NotFound);
            /// <summary>
            /// This value and the next have the same message text but codes 4011 and 4012, so a
            /// client that must tell them apart has to compare codes, not messages.
            /// </summary>
            public static Error GameCenterUnableToVerifyIdentity = new Error(4011, "Unable to verify Game Center identity.", HttpStatusCode.Forbidden);
            public static Error GameCenterIdentityInvalid = new Error(4012, "Unable to verify Game Center identity.", HttpStatusCode.Forbidden);
            /// <summary>
            /// The three session-token values (4101 to 4103) cover, in order, a token that is
            /// absent, one that is invalid, and one that belongs to a different UserId than the
            /// request names.
            /// </summary>
            public static Error SessionTokenRequired = new Error(4101, "SessionToken is required", HttpStatusCode.Forbidden);
            public static Error SessionTokenInvalid = new Error(4102, "SessionToken is invalid", HttpStatusCode.Forbidden);
            public static Error SessionTokenDoesNotMatchUserId = new Error(4103, "SessionToken does not match requested UserId", HttpStatusCode.Forbidden);

            /// <summary>
            /// Nested one level deeper, so callers write Errors.Sessions.V2.UnableToSaveTokens. Its
            /// code 4300 sits in its own hundred inside the session block, and it is the only
            /// session value with 500.
            /// </summary>
            public static class V2
            {
                public static Error UnableToSaveTokens = new Error(4300, "Unable to save session tokens generated", HttpStatusCode.InternalServerError);
            }
        }

        #endregion

        #region Games

        /// <summary>
        /// Game-creation and ownership failures use 5001 and 5006 for ownership (403) and 5101 to
        /// 5107 for starting games and gifting. Among these, an unknown opponent answers 404, an
        /// existing active game with the same user answers 409 Conflict, being barred from random
        /// games answers 403, and the rest answer 400.
        /// </summary>
        public static class Games
        {
            public static Error NotYourGame = new Error(5001, "This game does not belong to you", HttpStatusCode.Forbidden);
            public static Error DoesntHaveGame = new Error(5006, "The user does not have the game", HttpStatusCode.Forbidden);
            public static Error OpponentNameNotFound = new Error(5101, "The opponent you requested does not exist.", HttpStatusCode.NotFound);
            public static Error CannotPlaySelf = new Error(5102, "You cannot start a game with yourself", HttpStatusCode.BadRequest);
            /// <summary>
            /// Same name as Messages.UserHasBlockedYou but code 5103.
            /// </summary>
            public static Error UserHasBlockedYou = new Error(5103, "That user has blocked you", HttpStatusCode.BadRequest);
            public static Error AlreadyHaveAnActiveGameWithUser = new Error(5104, "You already have a game started with that user", HttpStatusCode.Conflict);
            public static Error YouAreNotAllowedToCreateRandomGames = new Error(5105, "You are not allowed to create random games.", HttpStatusCode.Forbidden);

            /// <summary>
            /// Differs from Parameters.InvalidGameId in both code and status: 5106 with 400 here,
            /// 1001 with 404 there.
            /// </summary>
            public static Error InvalidGameId = new Error(5106, "Invalid Game Id", HttpStatusCode.BadRequest);
            public static Error InsufficientGiftCommodity = new Error(5107, "You don't own enough of that commodity", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Turns

        /// <summary>
        /// Turn failures use codes 6001 to 6017, with gaps at 6006, 6008 and 6009. The five that
        /// describe turn order or state racing another request (not your turn, stale state version,
        /// concurrent update, wrong game, out-of-sequence turn) answer 409 Conflict, and the rest
        /// answer 400.
        /// </summary>
        public static class Turns
        {
            public static Error NotYourTurn = new Error(6001, "It's not your turn", HttpStatusCode.Conflict);
            public static Error AttemptToUseBonusRollWhenThereIsNone = new Error(6002, "You can't use a bonus roll when you don't have any, silly.", HttpStatusCode.BadRequest);
            public static Error GameNotPlayable = new Error(6003, "The game is not in a playable state", HttpStatusCode.BadRequest);
            /// <summary>
            /// StateVersionOutOfSync (6004) covers a state version that is missing or stale, and
            /// ConcurrentUpdateFailed (6005) covers an update that failed while being written. Both
            /// answer 409, so only the code separates the two cases.
            /// </summary>
            public static Error StateVersionOutOfSync = new Error(6004, "The state version was missing or out of sync.", HttpStatusCode.Conflict);
            public static Error ConcurrentUpdateFailed = new Error(6005, "Updating the game state failed (possibly a concurrent request).", HttpStatusCode.Conflict);
            public static Error InvalidStateTransition = new Error(6007, "Invalid state transition.", HttpStatusCode.BadRequest);
            /// <summary>
            /// The four nudge rejections take codes 6010 to 6013, each naming one rule: it is the
            /// caller's own turn, too little time since the last move, too little time since the
            /// last nudge, or the game has ended.
            /// </summary>
            public static Error CannotNudgeBecauseItIsYourTurn = new Error(6010, "Can't nudge because it's your turn!", HttpStatusCode.BadRequest);
            public static Error CannotNudgeBecauseWaitTimeHasNotPassed = new Error(6011, "Can't nudge because specified wait time has not been passed yet from the last move date.", HttpStatusCode.BadRequest);
            public static Error CannotNudgeBecauseOfSpecifiedIntervalTime = new Error(6012, "Can't nudge because specified interval time has not been passed from the last nudge date time", HttpStatusCode.BadRequest);
            public static Error CannotNudgeBecauseGameIsOver = new Error(6013, "Can't nudge because the game is over.", HttpStatusCode.BadRequest);
            public static Error GameExpired = new Error(6014, "The game has expired.", HttpStatusCode.BadRequest);
            /// <summary>
            /// DiceMismatch covers dice sent by the client that differ from the dice it was given;
            /// it answers 400, unlike the game and turn mismatches below, which answer 409.
            /// </summary>
            public static Error DiceMismatch = new Error(6015, "The dice you have specified do not match the dice you were given.", HttpStatusCode.BadRequest);
            public static Error GameMismatch = new Error(6016, "You're attempting to perform an action on the wrong game.", HttpStatusCode.Conflict);
            public static Error TurnMismatch = new Error(6017, "You're attempting to play a turn out-of-sequence.", HttpStatusCode.Conflict);
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Notification failures use codes 7001 to 7008. Only InvalidChannel answers 404 NotFound;
        /// the other seven answer 400, including the delivery and transport failures of the push
        /// senders.
        /// </summary>
        public static class Notifications
        {
            // Notifications Start at 7000
            public static Error EmptyNotification = new Error(7001, "Notification required", HttpStatusCode.BadRequest);
            public static Error InvalidChannel = new Error(7002, "Invalid Channel", HttpStatusCode.NotFound);
            public static Error PubnubFailure = new Error(7003, "Pubnub Failure", HttpStatusCode.BadRequest);
            public static Error GameNotSupported = new Error(7004, "Game not supported", HttpStatusCode.BadRequest);
            public static Error GcmDeliveryFailure = new Error(7005, "Gcm Delivery Failure", HttpStatusCode.BadRequest);
            public static Error GcmTransportFailure = new Error(7006, "Gcm Transport Failure", HttpStatusCode.BadRequest);
            public static Error GcmBadRequest = new Error(7007, "Gcm Bad Request", HttpStatusCode.BadRequest);
            public static Error InvalidDevice = new Error(7008, "Invalid Device", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Facebook

        /// <summary>
        /// Errors from this social login provider use codes 8000 to 8002. InvalidAccessToken and
        /// the factory method below both use code 8001 with 403, so a client sees the same code
        /// whether the text is the fixed one or the provider's own.
        /// </summary>
        public static class Facebook
        {
            /// <summary>
            /// FacebookError (8000) is the general value, whose message marks the cause as unknown,
            /// for provider failures that none of the other values describe.
            /// </summary>
            public static Error FacebookError = new Error(8000, "Unknown Facebook Error", HttpStatusCode.BadRequest);
            public static Error InvalidAccessToken = new Error(8001, "Invalid Access Token", HttpStatusCode.Forbidden);
            public static Error DoesNotHaveAccessToken = new Error(8002, "Does not have access token", HttpStatusCode.BadRequest);

            /// <summary>
            /// Builds a new Error on each call with code 8001 and 403 Forbidden, taking its text
            /// from exception.Message. If exception is null, reading Message throws a
            /// NullReferenceException before any Error is created.
            /// </summary>
            public static Error FromFacebookOAuthException(Exception exception)
            {
                return new Error(8001, exception.Message, HttpStatusCode.Forbidden);
            }
        }

        #endregion

        #region Invitations

        /// <summary>
        /// Invitation failures use codes 9001 and 9002, both answered with 400.
        /// </summary>
        public static class Invitations
        {
            public static Error AlreadyUploadedAddressBook = new Error(9001, "Already recently uploaded the address book", HttpStatusCode.BadRequest);
            public static Error AlreadyReedemed = new Error(9002, "Already reedemed the comodity", HttpStatusCode.BadRequest);
        }

        #endregion

        #region ABTests

        /// <summary>
        /// A/B test management uses codes 10000 to 10037 with gaps. A missing test or variant
        /// answers 404, name clashes and validation answer 400, and most failed state changes or
        /// assignments answer 500.
        /// </summary>
        public static class ABTests
        {
            public static Error TestDoesNotExist = new Error(10000, "Test does not exist", HttpStatusCode.NotFound);
            public static Error VariantDoesNotExist = new Error(10001, "Variant does not exist", HttpStatusCode.NotFound);
            public static Error TestNameInUse = new Error(10010, "Test with this name already exists", HttpStatusCode.BadRequest);
            public static Error VariantNameInUse = new Error(10020, "This test already has a variant with this name", HttpStatusCode.BadRequest);
            /// <summary>
            /// The percentage rules have three codes: 10021 for a negative share, 10022 for active
            /// shares that do not sum to 100, and 10033 for a sum over 100. For example, active
            /// variants at 60 and 50 sum to 110 and match 10033, while 60 and 30 sum to 90 and
            /// match 10022.
            /// </summary>
            public static Error VariantOverridePercentageMustBeNonNegative = new Error(10021, "Variant percentage must be non-negative", HttpStatusCode.BadRequest);
            public static Error VariantOverrideTotalMustBe100 = new Error(10022, "Sum of active variant percentages must equal 100", HttpStatusCode.BadRequest);
            public static Error VariantDidNotUpdate = new Error(10023, "Variant update failed", HttpStatusCode.InternalServerError);
            public static Error VariantUpdateValidationFailed = new Error(10024, "Variant validation failed", HttpStatusCode.BadRequest);
            public static Error VariantDeactivationFailed = new Error(10025, "Deactivating Variant Failed", HttpStatusCode.InternalServerError);
            public static Error TestDeactivationFailed = new Error(10026, "Deactivating Test Failed", HttpStatusCode.InternalServerError);
            /// <summary>
            /// Activation has separate outcomes: 10027 for reactivating a deactivated variant,
            /// 10028 for deactivating one that is inactive, and 10029 for a request that asks for
            /// both at once. The first two answer 500 and the third answers 400.
            /// </summary>
            public static Error DeactivatedVariantCannotBeActivated = new Error(10027, "Deactivated Variant can not be activated", HttpStatusCode.InternalServerError);
            public static Error InactiveVariantCannotBeDeactivated = new Error(10028, "Inactive Variant can not be deactivated", HttpStatusCode.InternalServerError);
            public static Error VariantCannotBeActivatedAndDeactivated = new Error(10029, "Variant cannot be activated and deactivated", HttpStatusCode.BadRequest);
            public static Error DeactivatedTestCannotBeDectivated = new Error(10030, "Test already deactive", HttpStatusCode.BadRequest);
            public static Error TestIsInactive = new Error(10032, "Test is deactivated - no modifications allowed", HttpStatusCode.BadRequest);
            public static Error VariantOverrideTotalMustNotBeOver100 = new Error(10033, "Sum of active variant percentages cannot be over 100", HttpStatusCode.BadRequest);
            public static Error VariantActivationFailed = new Error(10034, "Activating Variant Failed", HttpStatusCode.InternalServerError);
            /// <summary>
            /// The assignment values 10035 to 10037 answer 500 rather than 400, the same as the
            /// failed state changes above.
            /// </summary>
            public static Error AbVariantAlreadyAssigned = new Error(10035, "Abtest variantId is already assigned to variantId", HttpStatusCode.InternalServerError);
            public static Error AssignmentVariantDoesNotExist = new Error(10036, "Assignment does not exist", HttpStatusCode.InternalServerError);
            public static Error UserAlreadyAssigned = new Error(10037, "User already assigned to variant", HttpStatusCode.InternalServerError);
        }

        #endregion

        #region Offers

        /// <summary>
        /// Offer redemption failures use codes 11001 to 11007. Only OfferNotFound answers 404; the
        /// rest answer 400.
        /// </summary>
        public static class Offers
        {
            public static Error InvalidRedemptionCode = new Error(11001, "Invalid Redemption Code", HttpStatusCode.BadRequest);
            public static Error OfferAlreadyRedeemed = new Error(11002, "Offer Already Redeemed", HttpStatusCode.BadRequest);
            public static Error OfferNotFound = new Error(11003, "Offer Not Found", HttpStatusCode.NotFound);
            public static Error OfferNotAvailable = new Error(11004, "Offer Not Available", HttpStatusCode.BadRequest);
            public static Error OfferTypeNotSupported = new Error(11005, "Offer Type Not Supported", HttpStatusCode.BadRequest);
            public static Error InvalidRedemptionAmount = new Error(11006, "Invalid Offer Redemption Amount", HttpStatusCode.BadRequest);
            public static Error OfferIncentiveNotCompleted = new Error(11007, "Offer Incentive Not Completed By User", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Purchases

        /// <summary>
        /// Purchase verification failures use codes 12000 to 12004. CannotCreditRolls answers 409
        /// Conflict and the others answer 400.
        /// </summary>
        public static class Purchases
        {
            public static Error CannotVerifyReceipt = new Error(12000, "Cannot verify purchase receipt or signature", HttpStatusCode.BadRequest);
            public static Error CannotFindSku = new Error(12001, "Cannot find sku.", HttpStatusCode.BadRequest);
            public static Error CannotCreditRolls = new Error(12002, "Cannot credit rolls.", HttpStatusCode.Conflict);
            public static Error CannotFindStoreUserId = new Error(12003, "Cannot Find Store User.", HttpStatusCode.BadRequest);
            /// <summary>
            /// ReceiptMismatch covers a receipt that checks out but whose sku does not match the
            /// Store Listing that was requested; that is a different case from CannotVerifyReceipt
            /// (12000).
            /// </summary>
            public static Error ReceiptMismatch = new Error(12004, "The receipt does not contain a sku that matches the requested Store Listing", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Geo

        /// <summary>
        /// Location failures use codes 13000 to 13002. InternalFailure, for a lookup-database
        /// failure, answers 500; the other two answer 400.
        /// </summary>
        public static class Geo
        {
            public static Error InvalidLocation = new Error(13000, "Invalid Location", HttpStatusCode.BadRequest);
            public static Error InternalFailure = new Error(13001, "Internal failure with maxmind database.", HttpStatusCode.InternalServerError);
            public static Error UntrustedIpAddressSource = new Error(13002, "This ip address source is not trusted", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Fingerprinting

        /// <summary>
        /// Both fingerprint outcomes, 20000 and 20001, are paired with 200 OK rather than an error
        /// status. Their codes sit apart from the neighbouring 13000 and 14000 blocks.
        /// </summary>
        public static class Fingerprinting
        {
            public static Error NoFingerprintMatch = new Error(20000, "No fingerprint match", HttpStatusCode.OK);
            public static Error FingerprintAlreadyMatched = new Error(20001, "Fingerprint already matched", HttpStatusCode.OK);
        }

        #endregion

        #region AppRequests

        /// <summary>
        /// App-request failures use 14000 for a missing request (404) and 14001 for one already
        /// accepted (400).
        /// </summary>
        public static class AppRequests
        {
            public static Error RequestNotFound = new Error(14000, "App Request not found", HttpStatusCode.NotFound);
            public static Error RequestAlreadyAccepted = new Error(14001, "App Request already accepted", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Economy

        /// <summary>
        /// Economy failures step by tens within the 15000 block: 15000s for external transactions,
        /// 15010s for credit and funds, 15020s for quantity and debit, 15030 for policy, 15050 for
        /// price and 15060s for redemption. Every value here, including those built by the method,
        /// answers 400.
        /// </summary>
        public static class Economy
        {
            public static Error ExternalTransactionRequiredForThisPurchase = new Error(15000, "An external transaction is required for this purchase.", HttpStatusCode.BadRequest);
            public static Error ExternalTransactionAlreadyProcessed = new Error(15001, "The external transaction has already been processed.", HttpStatusCode.BadRequest);
            public static Error CannotCreditQuantity = new Error(15010, "Cannot credit quantity purchased.", HttpStatusCode.BadRequest);
            public static Error InsufficientFunds = new Error(15011, "Insufficient funds.", HttpStatusCode.BadRequest);
            public static Error QuantityMustBeNonZero = new Error(15020, "Quantity must not be zero.", HttpStatusCode.BadRequest);
            /// <summary>
            /// The two debit rules have separate codes: InsufficientFunds (15011) and
            /// CannotDebitMoreThanCurrentBalance (15021).
            /// </summary>
            public static Error CannotDebitMoreThanCurrentBalance = new Error(15021, "Cannot debit more than current balance.", HttpStatusCode.BadRequest);
            public static Error TransactionRejectedByPolicy = new Error(15030, "The transaction was rejected by a policy.", HttpStatusCode.BadRequest);
            /// <summary>
            /// Builds a new Error per call that reuses InvalidCommodityPrice's ErrorCode and
            /// appends a space and the caller's text to its Message, at 400. With messages "must be
            /// positive", the text is InvalidCommodityPrice.Message, a space, then "must be
            /// positive". A null messages is interpolated as nothing, which leaves a trailing
            /// space.
            /// </summary>
            public static Error MakeInvalidCommodityPriceError(string messages)
            {
                return new Error(InvalidCommodityPrice.ErrorCode, $"{InvalidCommodityPrice.Message} {messages}", HttpStatusCode.BadRequest);
            }

            /// <summary>
            /// Declared after the method that reads it. Static fields are set before any static
            /// method of the class can run, and no field initializer calls that method, so the
            /// method never sees this field unset. Changing this code or message also changes every
            /// Error the method builds.
            /// </summary>
            public static Error InvalidCommodityPrice = new Error(15050, "Invalid commodity price", HttpStatusCode.BadRequest);
            public static Error InvalidRedeemableCommodity = new Error(15060, "The specified commodity is not valid for redemption.", HttpStatusCode.BadRequest);
            public static Error NoRedeemableCommoditiesAvailable = new Error(15061, "No redeemable commodities are available.", HttpStatusCode.BadRequest);
        }

        #endregion

        #region AdOps

        /// <summary>
        /// Ad-tracking failures use codes 16000 to 16003, all answered with 400.
        /// </summary>
        public static class AdOps
        {
            public static Error BundleNotSupported = new Error(16000, "Bundle not supported for this ad tracking", HttpStatusCode.BadRequest);
            public static Error BadInstallTrackingResponse = new Error(16001, "Bad install tracking response", HttpStatusCode.BadRequest);
            public static Error TrackingNotEnabled = new Error(16002, "Tracking not enabled for this ad provider", HttpStatusCode.BadRequest);
            public static Error MissingSiteId = new Error(16003, "Missing SiteId", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Email

        /// <summary>
        /// Email failures: a verification error (17000) answers 500, and a send failure (17001)
        /// answers 400.
        /// </summary>
        public static class Email
        {
            public static Error ErrorDuringEmailVerification = new Error(17000, "Error during email verification", HttpStatusCode.InternalServerError);
            public static Error UnableToSend = new Error(17001, "Unable to send email", HttpStatusCode.BadRequest);
        }

        #endregion

        #region ClientState

        /// <summary>
        /// The single client-state value uses code 18000 with 404 NotFound.
        /// </summary>
        public static class ClientState
        {
            public static Error StateNotFound = new Error(18000, "Client State Not Found", HttpStatusCode.NotFound);
        }

        #endregion

        #region Autologin

        /// <summary>
        /// Auto-login outcomes use codes 19000 and 19002 to 19005, with 19001 unused. Each is
        /// paired with 200 OK, so nothing but the code shows why auto-login did not happen.
        /// </summary>
        public static class Autologin
        {
            public static Error NoDeviceMatch = new Error(19000, "No Devices Matched", HttpStatusCode.OK);
            public static Error NoUniqueDeviceMatch = new Error(19002, "No Unique Device Found for User", HttpStatusCode.OK);
            public static Error InvalidDeviceInfo = new Error(19003, "Invalid MAC or UDID", HttpStatusCode.OK);
            public static Error UserIsGuest = new Error(19004, "User is a guest.", HttpStatusCode.OK);
            /// <summary>
            /// Aborted (19005) covers auto-login that stopped because an explicit login or account
            /// creation began.
            /// </summary>
            public static Error Aborted = new Error(19005, "Autologin aborted because login or create started.", HttpStatusCode.OK);
        }

        #endregion

        #region Campaign

        /// <summary>
        /// Campaign enrollment failures use codes 21001 to 21003, all answered with 400.
        /// </summary>
        public static class Campaign
        {
            public static Error InvalidCampaignCode = new Error(21001, "Invalid campaign code", HttpStatusCode.BadRequest);
            /// <summary>
            /// The rule here is one campaign per group for each user; enrolling in a second
            /// campaign from the same group gives 21002.
            /// </summary>
            public static Error AlreadyEnrolledInCampaignGroup = new Error(21002, "User is already enrolled in a campaign in the same group.", HttpStatusCode.BadRequest);
            public static Error CampaignExpired = new Error(21003, "This campaign has expired.", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Pictures

        /// <summary>
        /// The single picture value uses code 22001 with 400, for an image whose domain is not
        /// accepted.
        /// </summary>
        public static class Pictures
        {
            public static Error InvalidImageDomain = new Error(22001, "Invalid Image Domain", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Offerwall

        /// <summary>
        /// Offerwall failures use codes 23001, 23002, 23004 and 23005, with 23003 unused. The
        /// signature and request-validation failures answer 403 Forbidden and the reward and
        /// crediting failures answer 400.
        /// </summary>
        public static class Offerwall
        {
            public static Error InvalidRewardAmount = new Error(23001, "Invalid Reward Amount", HttpStatusCode.BadRequest);
            public static Error ErrorCreditingUser = new Error(23002, "ErrorCreditingUser", HttpStatusCode.BadRequest);
            public static Error InvalidSignature = new Error(23004, "Invalid Signature", HttpStatusCode.Forbidden);
            public static Error UnableToValidateRequest = new Error(23005, "Unable to validate request", HttpStatusCode.Forbidden);
        }

        #endregion

        #region PromoLaunch Errors

        /// <summary>
        /// Promo-launch failures use codes 24001 and 24002, both answered with 400.
        /// </summary>
        public static class PromoLaunch
        {
            public static Error InvalidFilterFileUrl = new Error(24001, "Invalid filter file URL", HttpStatusCode.BadRequest);
            public static Error OnlyAbleToDeleteNotLaunchedPromos = new Error(24002, "You are only able to delete promos that are in the ", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Tournaments

        /// <summary>
        /// Tournament failures use codes 25001 to 25019 with no gaps. Missing tournaments, players
        /// and games answer 404, an unplayable tournament game answers 409, a missing leaderboard
        /// rank config answers 500, and the rest answer 400.
        /// </summary>
        public static class Tournaments
        {
            public static Error TournamentNotFound = new Error(25001, "Tournament not found", HttpStatusCode.NotFound);
            public static Error TournamentNotAvailable = new Error(25002, "Tournament is not available", HttpStatusCode.BadRequest);
            public static Error InvalidTournament = new Error(25003, "Tournament is invalid (may be associated with a different game)", HttpStatusCode.BadRequest);
            public static Error NotTournamentGame = new Error(25004, "Not a tournament game", HttpStatusCode.BadRequest);
            /// <summary>
            /// Entry checks the price the client expects against the configured price, and a
            /// difference gives 25005 instead of charging. RankedPlay.ExpectedPriceMismatch follows
            /// the same pattern with code 54002.
            /// </summary>
            public static Error ExpectedPriceMismatch = new Error(25005, "The expected price does not match the price to enter the tournament", HttpStatusCode.BadRequest);
            public static Error ExceededEntryLimit = new Error(25006, "Tournament entry limit has been reached", HttpStatusCode.BadRequest);
            public static Error PastCutoff = new Error(25007, "Past the tournament cutoff time", HttpStatusCode.BadRequest);
            public static Error TournamentPlayerNotFound = new Error(25008, "Tournament player doesn't exist", HttpStatusCode.NotFound);
            public static Error TournamentGameNotPlayable = new Error(25009, "Tournament game is not playable", HttpStatusCode.Conflict);
            public static Error TournamentGameNotFound = new Error(25010, "Tournament game doesn't exist", HttpStatusCode.NotFound);
            public static Error TournamentsNotSupported = new Error(25011, "Tournaments are not supported on this device", HttpStatusCode.BadRequest);
            public static Error InvalidEntryCommodity = new Error(25012, "You cannot use the requested commodity to enter the tournament", HttpStatusCode.BadRequest);
            /// <summary>
            /// The tag rules, taken from the messages of 25013 to 25015: a score may not carry more
            /// than some limit of tags, leaderboard reads need at least one tag, and no tag may be
            /// blank or contain the separator character.
            /// </summary>
            public static Error TooManyTags = new Error(25013, "You have specified too many tags for the score", HttpStatusCode.BadRequest);
            public static Error TooFewTags = new Error(25014, "You must specify at least one tag to get leaderboard data", HttpStatusCode.BadRequest);
            public static Error IllegalTags = new Error(25015, "One or more of the tags specified are illegal - tags can't be blank or contain the separator character", HttpStatusCode.BadRequest);
            public static Error NoLeaderboardRankConfig = new Error(25016, "Bad or missing LeaderboardRankConfigId", HttpStatusCode.InternalServerError);
            /// <summary>
            /// DidNotPayAnte applies to premium tournaments, where the ante must be paid before
            /// play.
            /// </summary>
            public static Error DidNotPayAnte = new Error(25017, "The user did not pay the ante for this premium tournament", HttpStatusCode.BadRequest);
            public static Error NoTieredScoreConfig = new Error(25018, "There is no TieredScoreConfig named in the Tournament Metadata", HttpStatusCode.BadRequest);
            public static Error UnableToRetrieveStandings = new Error(25019, "Unable to retrieve Leaderboard Rank Standings for Tournament", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Achievements

        /// <summary>
        /// Achievement failures use codes 26001 to 26006, all answered with 400, including the
        /// coin-unlock cases 26003 and 26005.
        /// </summary>
        public static class Achievements
        {
            public static Error NoProgressSupplied = new Error(26001, "No progress was supplied", HttpStatusCode.BadRequest);
            public static Error InvalidAchievement = new Error(26002, "The achievement does not exist or is not valid for this game.", HttpStatusCode.BadRequest);
            public static Error AchievementDoesNotHavePrice = new Error(26003, "Cannot unlock this achievement with coins.", HttpStatusCode.BadRequest);
            public static Error AchievementAlreadyComplete = new Error(26004, "This achievement is already complete.", HttpStatusCode.BadRequest);
            public static Error UnableToDebitCost = new Error(26005, "The user does not have the needed coins to unlock this achievement.", HttpStatusCode.BadRequest);
            public static Error DailyAchievementNotActiveToday = new Error(26006, "This achievement is not active today.", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Bots

        /// <summary>
        /// Bot failures: CannotPlayTurn (27001) answers 500, and the two values below it answer
        /// 400.
        /// </summary>
        public static class Bots
        {
            public static Error CannotPlayTurn = new Error(27001, "Bot could not play turn", HttpStatusCode.InternalServerError);
            public static Error BotRequestMustHaveBotRequestStartContext = new Error(27002, "Bot requests must have start context that is a bot request context.", HttpStatusCode.BadRequest);
            public static Error BotsAreDisabledForGame = new Error(27002, "Bots are disabled for game", HttpStatusCode.BadRequest);
        }

        #endregion

        #region External Analytics

        /// <summary>
        /// External analytics failures use codes 16000 to 16009, with 16003 absent, and all answer
        /// 400.
        /// </summary>
        public static class ExternalAnalytics
        {
            public static Error BundleNotSupported = new Error(16000, "Bundle not supported for this ad tracking", HttpStatusCode.BadRequest);
            public static Error BadResponse = new Error(16001, "Bad external analytics call response", HttpStatusCode.BadRequest);
            public static Error AnalyticsNotEnabled = new Error(16002, "Analytics not enabled for this provider", HttpStatusCode.BadRequest);
            public static Error InvalidAnalyticsConfig = new Error(16004, "Invalid Config for Analytic", HttpStatusCode.BadRequest);
            public static Error InvalidHasOffersAnalyticsConfig = new Error(16005, "Invalid HasOffers Config for Analytic", HttpStatusCode.BadRequest);
            public static Error AnalyticEventNotSupported = new Error(16006, "Analytic Event Not Supported", HttpStatusCode.BadRequest);
            public static Error AnalyticEventCountNotTriggered = new Error(16007, "Analytic Event Count Not Triggered", HttpStatusCode.BadRequest);
            public static Error InvalidEventMessage = new Error(16008, "Invalid Event Message", HttpStatusCode.BadRequest);
            public static Error InvalidUserId = new Error(16009, "Invalid userId", HttpStatusCode.BadRequest);
        }

        #endregion

        #region IQs
        /// <summary>
        /// The single question value, under the IQs region, uses code 29000 with 400 for invalid
        /// user-generated question data.
        /// </summary>
        public static class Questions
        {
            public static Error InvalidUgcQuestionData = new Error(29000, "Invalid Ugc Question Data", HttpStatusCode.BadRequest);
        }
        #endregion

        #region CMS

        /// <summary>
        /// Content-management failures use codes 30000 to 30013, and every one answers 400,
        /// including ContentNotFound, which answers 400 rather than 404.
        /// </summary>
        public static class CMS
        {
            public static Error ContentNotFound = new Error(30000, "Content not found.", HttpStatusCode.BadRequest);
            public static Error InvalidGameSelection = new Error(30001, "Invalid Game Selection.", HttpStatusCode.BadRequest);
            public static Error InvalidChannelSelection = new Error(30002, "Invalid Channel Selection.", HttpStatusCode.BadRequest);
            public static Error InvalidCopyAllBadParam = new Error(30003, "Invalid Game and/or Channel and/or Language", HttpStatusCode.BadRequest);
            public static Error IncompleteChannelSearchParams = new Error(30004, "Unable to retrieve channel - incomplete params", HttpStatusCode.BadRequest);
            public static Error UnableToRenderMessage = new Error(30005, "Unable to render content with variables", HttpStatusCode.BadRequest);
            public static Error ChannelAlreadyExists = new Error(30006, "Unable to create - Channel already exists", HttpStatusCode.BadRequest);
            public static Error ChannelVariablesNotValid = new Error(30007, "Unable to create - Channel variables is not valid", HttpStatusCode.BadRequest);
            public static Error ChannelNotValid = new Error(30008, "Unable to create - Channel not valid", HttpStatusCode.BadRequest);

            /// <summary>
            /// The content checks cover a message or a variant name that is empty or holds an
            /// invalid character, plus, at 30013, template variables in the message that are not
            /// valid.
            /// </summary>
            public static Error ContentMessageIsEmpty = new Error(30009, "Unable to create - Content Message is empty", HttpStatusCode.BadRequest);
            public static Error ContentMessageHasInvalidCharacter = new Error(30010, "Unable to create - Content Message has invalid character", HttpStatusCode.BadRequest);

            public static Error ContentVariantNameIsEmpty = new Error(30010, "Unable to create - Content Variant Name is empty", HttpStatusCode.BadRequest);
            public static Error ContentVariantNameHasInvalidCharacter = new Error(30011, "Unable to create - Content Variant Name has invalid character", HttpStatusCode.BadRequest);
            public static Error UnableToSaveContent = new Error(30012, "Unable to save Content", HttpStatusCode.BadRequest);
            public static Error ContentMessageHasInvalidTemplateVariables = new Error(30013, "Unable to save Content - Message has invalid template variable", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Device

        /// <summary>
        /// Device deletion failures use codes 31001 to 31003, all answered with 400, with separate
        /// codes for the geo records, the device, and both together.
        /// </summary>
        public static class Device
        {
            public static Error ErrorDeletingDeviceGeo = new Error(31001, "Unable to delete Device Geo", HttpStatusCode.BadRequest);
            public static Error ErrorDeletingDevice = new Error(31002, "Unable to delete Device", HttpStatusCode.BadRequest);
            public static Error ErrorDeletingDeviceAndGeos = new Error(31003, "unable to delete Device and Device Geo", HttpStatusCode.BadRequest);
        }

        #endregion

        #region SinglePlayer

        /// <summary>
        /// Single-player errors fall into two bands: 32000 to 32028 for authoring maps, levels,
        /// costs, awards and unlock requirements, and 32101 to 32105 for playing levels. Only
        /// LevelNotFound answers 404; the rest answer 400.
        /// </summary>
        public static class SinglePlayer
        {
            public static Error UnableToCreateMap = new Error(32000, "Unable to create MapTable record", HttpStatusCode.BadRequest);
            public static Error UnableToCreateLevel = new Error(32001, "Unable to create LevelTable record", HttpStatusCode.BadRequest);
            public static Error UnableToQuery = new Error(32002, "Unable to query for data", HttpStatusCode.BadRequest);
            public static Error MapDoesNotExist = new Error(32003, "Map doesn't exist", HttpStatusCode.BadRequest);
            public static Error LevelDoesNotExist = new Error(32004, "Level doesn't exist", HttpStatusCode.BadRequest);
            public static Error UnableToCreateUnlockReq = new Error(32005, "Unable to create MapUnlockTable record", HttpStatusCode.BadRequest);
            public static Error UnableToCreateMapAward = new Error(32006, "Unable to create MapAwardTable record", HttpStatusCode.BadRequest);
            public static Error UnableToCreateLevelEntryCost = new Error(32007, "Unable to create LevelEntryCost record", HttpStatusCode.BadRequest);
            public static Error UnableToCreateLevelAward = new Error(32008, "Unable to create LevelAwardTable record", HttpStatusCode.BadRequest);
            public static Error CannotInsertTypeOfAwardTableBase = new Error(32009, "Unable to create AwardTableBase record", HttpStatusCode.BadRequest);
            public static Error UnableToCreateEntryCost = new Error(32010, "Unable to create LevelEntryCost record", HttpStatusCode.BadRequest);
            public static Error ValidationFailed = new Error(32011, "Validation Failed", HttpStatusCode.BadRequest);
            public static Error ParentMapDoesNotExist = new Error(32012, "Parent Map doesn't exist", HttpStatusCode.BadRequest);
            public static Error ToCompleteMapDoesNotExist = new Error(32013, "To Complete Map doesn't exist", HttpStatusCode.BadRequest);
            public static Error ToCompleteLevelDoesNotExist = new Error(32013, "To Complete Level doesn't exist", HttpStatusCode.BadRequest);
            public static Error UnableToCreateCommodityForMap = new Error(32015, "Unable to create commodity for map", HttpStatusCode.BadRequest);
            public static Error EntryCostDoesNotExist = new Error(32016, "Entry Cost doesn't exist", HttpStatusCode.BadRequest);
            public static Error UnableToDeleteEntryCost = new Error(32017, "Unable to delete entry cost", HttpStatusCode.BadRequest);
            public static Error AwardDoesNotExist = new Error(32018, "Award does not exist", HttpStatusCode.BadRequest);
            public static Error UnableToDeleteAward = new Error(32019, "Unable to delete award", HttpStatusCode.BadRequest);
            public static Error UnlockRequirementeDoesNotExist = new Error(32020, "Unlock requirement does not exist", HttpStatusCode.BadRequest);
            public static Error UnableToDeleteUnlockRequirement = new Error(32021, "Unable to delete unlock requirement", HttpStatusCode.BadRequest);
            public static Error CannotInsertTypeOfUnlockRequirementTable = new Error(32022, "Unable to create UnlockRequirementTable record", HttpStatusCode.BadRequest);
            public static Error UnlockCommodityDoesNotExist = new Error(32023, "Commodity doesn't exist", HttpStatusCode.BadRequest);
            /// <summary>
            /// The rule stated here is that the unlock requirements in one set must be either all
            /// Optional or all Required; a mix gives 32024.
            /// </summary>
            public static Error UnlockRequirementOptionalTypeMismatch = new Error(32024, "Unable to add unlock requirement: you can only add all Optional or all Required requirements", HttpStatusCode.BadRequest);
            public static Error EntryCostCommodityDoesNotExist = new Error(32025, "Entry Cost Commodity doesn't exist", HttpStatusCode.BadRequest);
            public static Error AwardCommodityDoesNotExist = new Error(32026, "Award Commodity doesn't exist", HttpStatusCode.BadRequest);
            /// <summary>
            /// A single pay-type unlock requirement is allowed; adding a second gives 32027, and
            /// the message points to setting pricing instead.
            /// </summary>
            public static Error UnlockRequirementTypePayAlreadyExists = new Error(32027, "Only one unlock requirement of type pay can exist - please set pricing", HttpStatusCode.BadRequest);
            /// <summary>
            /// Maps and levels must belong to a release before they pass; see ReleaseManagement for
            /// the release-package values.
            /// </summary>
            public static Error ReleaseRequired = new Error(32028, "Map/Level must be associated with a release", HttpStatusCode.BadRequest);
            public static Error LevelNotFound = new Error(32101, "Level not found", HttpStatusCode.NotFound);
            public static Error InvalidTransition = new Error(32102, "Invalid level status transition", HttpStatusCode.BadRequest);
            public static Error YouMustChooseAnEntryCost = new Error(32103, "You must choose a valid entry cost", HttpStatusCode.BadRequest);
            public static Error YouDoNotHaveTheEntryFee = new Error(32104, "You do not have the needed entry fee to start this level", HttpStatusCode.BadRequest);
            /// <summary>
            /// UnlockExpressionInvalidUnlocks (32105) covers an unlock expression that refers to
            /// unlock requirements that are not valid; the grammar errors for such expressions are
            /// in Portal, 35012 to 35016.
            /// </summary>
            public static Error UnlockExpressionInvalidUnlocks = new Error(32105, "Unlock Expression references invalid unlock requirements", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Support

        /// <summary>
        /// Support-content failures use codes 33000 and 33001, both answered with 400. Content with
        /// children cannot be deleted.
        /// </summary>
        public static class Support
        {
            public static Error NoContentFound = new Error(33000, "No Content Found", HttpStatusCode.BadRequest);
            public static Error CannotDeleteContentHasChildren = new Error(33001, "Unable to Delete, Content has children", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Phantom

        /// <summary>
        /// The single phantom value uses code 34000 with 400, for a game started without a phantom
        /// context.
        /// </summary>
        public static class Phantom
        {
            public static Error GamesMustStartWithPhantomContext = new Error(34000, "Games must be started with a phantom context.", HttpStatusCode.BadRequest);
        }


        #endregion

        #region Portal

        /// <summary>
        /// Portal account and configuration failures use codes 35000 to 35018. Only
        /// SdkConfigNotFound answers 404; the rest answer 400, including bad credentials and
        /// missing permissions.
        /// </summary>
        public static class Portal
        {
            public static Error UserAccountDoesNotExist = new Error(35000, "User account does not exist.", HttpStatusCode.BadRequest);
            public static Error EmailCodeIsNotValid = new Error(35001, "Email code is not valid.", HttpStatusCode.BadRequest);
            public static Error IncorrectUserAccount = new Error(35002, "Invalid user account.", HttpStatusCode.BadRequest);
            public static Error UserAlreadyExistsWithEmail = new Error(35003, "An account already exists with that email.", HttpStatusCode.BadRequest);
            public static Error EmailMustBeValid = new Error(35004, "Email must be valid.", HttpStatusCode.BadRequest);
            public static Error IncorrectCredentials = new Error(35005, "Username/password are not correct.", HttpStatusCode.BadRequest);
            public static Error InvalidPermissionForAction = new Error(35006, "User does not have valid permissions.", HttpStatusCode.BadRequest);
            public static Error AppDoesNotExist = new Error(35007, "App does not exist.", HttpStatusCode.BadRequest);
            public static Error UserAccountIsNotActive = new Error(35008, "User account is not active.", HttpStatusCode.BadRequest);
            public static Error SdkConfigDoesNotExist = new Error(35009, "Sdk Config Does Not Exist.", HttpStatusCode.BadRequest);
            public static Error SdkConfigNotFound = new Error(35010, "Sdk Config Not Found.", HttpStatusCode.NotFound);
            public static Error WorldSaveValidationFailed = new Error(35011, "Validation failed for Single Player World", HttpStatusCode.BadRequest);
            /// <summary>
            /// The unlock-expression grammar rules, as the messages put them: no nested
            /// parentheses, each argument is an integer, a level progression or an operator, one
            /// clause uses a single operator, and parentheses and the expression as a whole must be
            /// well formed.
            /// </summary>
            public static Error UnlockReqNestedParens = new Error(35012, "Nested Parenthesis not allowed", HttpStatusCode.BadRequest);
            public static Error UnlockReqInvalidArgument = new Error(35013, "Invalid argument- Must be integer, Level Progression, or Operator.", HttpStatusCode.BadRequest);
            public static Error UnlockReqMismatchedOperator = new Error(35014, "Operators must match in a clause.", HttpStatusCode.BadRequest);
            public static Error UnlockReqMalformedParens = new Error(35015, "Malformed parenthesis statement.", HttpStatusCode.BadRequest);
            public static Error UnlockReqMalformedExpression = new Error(35016, "Malformed unlock expression statement.", HttpStatusCode.BadRequest);
            public static Error BatchUnlockReqsUpdateFailed = new Error(35016, "Batch update of unlock requirements failed.", HttpStatusCode.BadRequest);
            public static Error BatchUnlockReqsAddFailed = new Error(35017, "Batch add of unlock requirements failed.", HttpStatusCode.BadRequest);
            /// <summary>
            /// Outside production, sign-up accepts only emails from one named domain; any other
            /// address gives 35018 there.
            /// </summary>
            public static Error EmailDomainNotValidOnNonProduction = new Error(35018, "Only emails from corp.example domain are valid on non-production.", HttpStatusCode.BadRequest);
        }

        #endregion

        #region FacebookChatService

        /// <summary>
        /// Chat-service failures use codes 36001 to 36006, all answered with 400. They cover
        /// missing game, missing access token or chat permission, missing app configuration, and
        /// login or friend-list failures.
        /// </summary>
        public static class FacebookChatService
        {
            public static Error UserDoesNotHaveGame = new Error(36001, "User does not have game", HttpStatusCode.BadRequest);
            public static Error UserDoesNotHaveFbat = new Error(36002, "User does not have a facebook access token", HttpStatusCode.BadRequest);
            public static Error UserDoesNotHaveXmppPermission = new Error(36003, "User does not have the xmpp_login permission", HttpStatusCode.BadRequest);
            public static Error ApplicationDoesNotHaveConfig = new Error(36004, "The application does not have facebook configuration", HttpStatusCode.BadRequest);
            public static Error UnableToLoginToChat = new Error(36005, "Error logging into facebook chat service", HttpStatusCode.BadRequest);
            public static Error UnableToGetFriends = new Error(36006, "Unable to list friends", HttpStatusCode.BadRequest);
        }

        #endregion

        #region BlobService

        /// <summary>
        /// The single blob value uses code 38001 with 400: a blob put must carry a body.
        /// </summary>
        public static class BlobService
        {
            public static Error BlobPutRequiresBody = new Error(38001, "Blobs must have a body", HttpStatusCode.BadRequest);
        }

        #endregion

        #region PhoneNumberService

        /// <summary>
        /// The single phone-number value uses code 39001 with 400.
        /// </summary>
        public static class PhoneNumberService
        {
            public static Error InvalidPhoneNumber = new Error(39001, "Invalid phone number", HttpStatusCode.BadRequest);
        }

        #endregion

        #region DataCapture

        /// <summary>
        /// Data-capture failures use codes 40001 to 40004, all answered with 400. A transaction
        /// must exist, belong to the calling user, and still be capturing data.
        /// </summary>
        public static class DataCapture
        {
            public static Error InvalidTransactionId = new Error(40001, "Invalid transaction id", HttpStatusCode.BadRequest);
            public static Error TransactionDoesNotBelongToUser = new Error(40002, "Transaction does not belong to user", HttpStatusCode.BadRequest);
            public static Error InvalidDataCaptureType = new Error(40003, "Invalid data capture type", HttpStatusCode.BadRequest);
            public static Error TransactionIsDoneCapturingData = new Error(40004, "Transaction is done capturing data", HttpStatusCode.BadRequest);
        }

        #endregion

        #region FacebookRequests

        /// <summary>
        /// Request-acceptance failures use codes 41001 to 41005, all answered with 400, including
        /// RequestNotFound.
        /// </summary>
        public static class FacebookRequests
        {
            public static Error RequestNotFound = new Error(41001, "Request not found.", HttpStatusCode.BadRequest);
            /// <summary>
            /// Two acceptance limits have their own codes: 41002 for a second request from the same
            /// friend within a cooldown period, and 41003 for too many acceptances in the last 24
            /// hours.
            /// </summary>
            public static Error CannotAcceptRequestBecauseYouHaveAlreadyAcceptedARequestFromThisFriendInTheCooldownPeriod = new Error(41002, "You cannot accept this request because you have already accepted a request from this friend too recently.", HttpStatusCode.BadRequest);
            public static Error AcceptedTooManyInTheLastDay = new Error(41003, "You have already accepted too many requests in the last 24 hours.", HttpStatusCode.BadRequest);
            /// <summary>
            /// CannotUpdateStatusBecauseExpectedStatusWasNotThere (41004) covers a status change
            /// made on the condition that the stored status equals an expected one, where the
            /// stored status turned out to differ.
            /// </summary>
            public static Error CannotUpdateStatusBecauseExpectedStatusWasNotThere = new Error(41004, "We cannot update the request status because the existing status does not match what is expected.", HttpStatusCode.BadRequest);
            public static Error CannotAcceptInactiveRequest = new Error(41005, "Cannot accept an inactive request.", HttpStatusCode.BadRequest);
        }

        #endregion

        #region SocialAid

        /// <summary>
        /// Social-aid failures use codes 42001 to 42004, all answered with 400. Users need a linked
        /// account, and only social-aid requests are accepted.
        /// </summary>
        public static class SocialAid
        {
            public static Error UserMustHaveFacebookAccount = new Error(42001, "Users must have a facebook linked account to use the social aid system.", HttpStatusCode.BadRequest);
            public static Error InvalidFacebookRequestType = new Error(42002, "The social aid system can only accept requests from the social aid system.", HttpStatusCode.BadRequest);
            public static Error SocialAidCommodityAlreadyExists = new Error(42003, "Social aid commodity already exists with that key.", HttpStatusCode.BadRequest);
            public static Error NoSocialAidAvailable = new Error(42004, "No social aid available", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Release Management

        /// <summary>
        /// Release-package failures use codes 43001 to 43009, all answered with 400. Once a package
        /// is released, adding or removing entities gives 43009 or 43008.
        /// </summary>
        public static class ReleaseManagement
        {
            public static Error ReleasePackageNotFound = new Error(43001, "Release Package Not Found", HttpStatusCode.BadRequest);
            public static Error AlreadyReleased = new Error(43002, "Release Package has already been released", HttpStatusCode.BadRequest);
            public static Error NoUserCreatedBy = new Error(43003, "Invalid user to create Release Package", HttpStatusCode.BadRequest);
            public static Error InvalidName = new Error(43004, "Name can not be empty", HttpStatusCode.BadRequest);
            public static Error NoUserReleasedBy = new Error(43005, "Invalid user to release Release Package", HttpStatusCode.BadRequest);
            public static Error ValidationFailed = new Error(43006, "Validation Failed", HttpStatusCode.BadRequest);
            public static Error NotReleased = new Error(43007, "Release Package has not been released", HttpStatusCode.BadRequest);
            public static Error CannotRemoveFromReleasedReleasePackage = new Error(43008, "Cannot remove entity from already released Release Package", HttpStatusCode.BadRequest);
            public static Error CannotAddToReleasedReleasePackage = new Error(43009, "Cannot add entity to already released Release Package", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Bonuses

        /// <summary>
        /// Retention-bonus failures use codes 44001 to 44004. A missing schedule answers 404 and
        /// the rest answer 400.
        /// </summary>
        public static class RetentionBonus
        {
            public static Error NoRetentionBonusSchedule = new Error(44001, "No retention bonus schedule", HttpStatusCode.NotFound);
            public static Error RetentionBonusAlreadyClaimed = new Error(44002, "Current bonus already claimed", HttpStatusCode.BadRequest);
            public static Error BonusCreditTransactionFailed = new Error(44003, "Failed to credit bonus", HttpStatusCode.BadRequest);
            public static Error TemplateUpdateFailed = new Error(44004, "Failed to update template", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Structured Rewards

        /// <summary>
        /// Structured-reward failures use codes 45001 to 45004, all answered with 400.
        /// </summary>
        public static class StructuredRewards
        {
            public static Error SequenceUpdateFailed = new Error(45001, "Failed to update reward sequence", HttpStatusCode.BadRequest);
            public static Error NoMatchingRewardSequences = new Error(45002, "No matching structured reward sequences for the provided Game and WorldKey", HttpStatusCode.BadRequest);
            public static Error NoUserRecord = new Error(45003, "No structured reward progress record exists for this User, Game, and WorldKey", HttpStatusCode.BadRequest);
            /// <summary>
            /// Once a user's progress reaches the end of a reward sequence, the next reward gives
            /// 45004 until the progress is reset or a new sequence is assigned.
            /// </summary>
            public static Error ReachedEndOfSequence = new Error(45004, "User reached end of reward sequence. Must reset progress or reassign sequence to get NextReward", HttpStatusCode.BadRequest);
        }

        #endregion

        #region TieredScores

        /// <summary>
        /// Tiered-score failures use codes 48001 to 48003, all answered with 400.
        /// </summary>
        public static class TieredScores
        {
            public static Error NoConfigForName = new Error(48001, "No matching tierd score config for provided Name", HttpStatusCode.BadRequest);
            public static Error InvalidScoreTierConfig = new Error(48002, "Requested ScoreTier has invalid configuration", HttpStatusCode.BadRequest);
            public static Error NoTiersClaimed = new Error(48003, "User has not claimed any score tiers for the request config and qualifier", HttpStatusCode.BadRequest);
        }

        #endregion

        #region StatCompetition

        /// <summary>
        /// Stat-competition failures use 49001 for an unknown season id and 49002 when no season is
        /// active, both with 400.
        /// </summary>
        public static class StatCompetition
        {
            public static Error InvalidSeasonId = new Error(49001, "No Stat Season found for provided seasonId", HttpStatusCode.BadRequest);
            public static Error NoScheduledSeason = new Error(49002, "No currently active season for Stat Competition", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Vanity

        /// <summary>
        /// Cosmetic-item failures use codes 50001 to 50004. EquipItemFailed answers 500 and the
        /// others answer 400; equipping an item the user does not own gives 50001.
        /// </summary>
        public static class Vanity
        {
            public static Error CannotEquipItemOwnership = new Error(50001, "Cannot equip a custom item that you do not own", HttpStatusCode.BadRequest);
            public static Error EquipItemFailed = new Error(50002, "Equip custom item failed.", HttpStatusCode.InternalServerError);
            public static Error RemoveEquippedItemFailed = new Error(50003, "Remove equipped custom item failed.", HttpStatusCode.BadRequest);
            public static Error InvalidVanityItem = new Error(50004, "Invalid custom item specified.", HttpStatusCode.BadRequest);
        }

        #endregion

        #region MatchMaking

        /// <summary>
        /// Matchmaking failures use 51001 for a user who already has a queued match and 51002 when
        /// no match is found, both with 400.
        /// </summary>
        public static class MatchMaking
        {
            public static Error UserAlreadyInQueue = new Error(51001, "User is already has a pending match queued", HttpStatusCode.BadRequest);
            public static Error NoMatchFound = new Error(51002, "No match found for user", HttpStatusCode.BadRequest);
        }

        #endregion

        #region MasterShowdown

        /// <summary>
        /// Challenge-mode failures use codes 52001 to 52008. All answer 409 Conflict except
        /// TowerExpired, which answers 400.
        /// </summary>
        public static class MasterShowdown
        {
            public static Error ChallengeExpired = new Error(52001, "The current challenge is expired.", HttpStatusCode.Conflict);
            public static Error ChallengeNotYetAvailable = new Error(52002, "The current challenge is not yet playable until a period of time elapses.", HttpStatusCode.Conflict);
            public static Error RewindNotAllowed = new Error(52003, "The current game may not be be rewound.", HttpStatusCode.Conflict);
            public static Error ResurrectNotAllowed = new Error(52004, "Resurrection option is not available.", HttpStatusCode.Conflict);
            public static Error ResurrectExpired = new Error(52005, "Resurrection option is no longer available because it is expired.", HttpStatusCode.Conflict);
            public static Error TowerExpired = new Error(52006, "The requested Tower has expired.", HttpStatusCode.BadRequest);
            public static Error PayAheadNotAllowed = new Error(52007, "Pay Ahead option is not available.", HttpStatusCode.Conflict);
            /// <summary>
            /// Auto play is accepted only before the first turn has been played; after that, the
            /// request gives 52008.
            /// </summary>
            public static Error AutoPlayNotAllowed = new Error(52008, "Auto play can only be performed before playing the first turn.", HttpStatusCode.Conflict);
        }
        #endregion

        #region SitAndGo

        /// <summary>
        /// Sit-and-go failures: an unknown tier or player answers 404 (53001, 53002) and a full
        /// room answers 409 (53003).
        /// </summary>
        public static class SitAndGo
        {
            public static Error TierNotFound = new Error(53001, "The requested tier does not exist.", HttpStatusCode.NotFound);
            public static Error PlayerNotFound = new Error(53002, "The requested SitAndGo Player does not exist.", HttpStatusCode.NotFound);
            public static Error RoomFull = new Error(53003, "The requested SitAndGo room was full.", HttpStatusCode.Conflict);
        }

        #endregion

        #region RankedPlay

        /// <summary>
        /// Ranked-play failures use codes 54001 to 54007. No active season answers 404, the two
        /// attach conflicts (54006, 54007) answer 409, and the rest answer 400.
        /// </summary>
        public static class RankedPlay
        {
            public static Error NoActiveSeason = new Error(54001, "There is no active ranked play season", HttpStatusCode.NotFound);
            public static Error ExpectedPriceMismatch = new Error(54002, "The expected ante cost does not match the currently configured cost for tier", HttpStatusCode.BadRequest);
            public static Error InvalidTierConfiguration = new Error(54003, "The season has an invalid tier/level configuration", HttpStatusCode.BadRequest);
            public static Error NoFreeAnte = new Error(54004, "No free ante available", HttpStatusCode.BadRequest);
            public static Error OpenGamesExceeded = new Error(54005, "Max open games in season exceeded", HttpStatusCode.BadRequest);
            public static Error GameIsAlreadyMatched = new Error(54006, "Another user has already attached to this game", HttpStatusCode.Conflict);
            public static Error UserAlreadyInGame = new Error(54007, "User has already been attached to this game", HttpStatusCode.Conflict);
        }

        #endregion

        #region PvP Wagering

        /// <summary>
        /// Wagering failures take codes from 54100 to 54118, inside the same thousand as
        /// RankedPlay. Unknown tier or opponent answers 404, a wager price mismatch answers 409, no
        /// free entry answers 400, and every code from 54104 to 54118 answers 403 Forbidden.
        /// </summary>
        public static class PvPWagering
        {
            public static Error WageringTierNotFound = new Error(54100, "Specified wagering tier key not found", HttpStatusCode.NotFound);
            public static Error ExpectedWagerMismatch = new Error(54101, "The expected wager cost does not match the currently configured wager for tier", HttpStatusCode.Conflict);
            public static Error SpecifiedOpponentNotFound = new Error(54102, "The specified opponent could not be found", HttpStatusCode.NotFound);
            public static Error NoFreeEntryAvailable = new Error(54103, "No free entry available", HttpStatusCode.BadRequest);
            public static Error FeatureDisabled = new Error(54104, "PvP Wagering feature not enabled for this player", HttpStatusCode.Forbidden);
            public static Error SpecifiedOpponentNotAcceptingPvPWageringInvites = new Error(54105, "The specified opponent has disabled pvp wagering invites", HttpStatusCode.Forbidden);
            /// <summary>
            /// Free entries have two limits: no chosen opponent (54106) and the lowest tier only
            /// (54107).
            /// </summary>
            public static Error FreeEntryCannotBeUsedAgainstOpponent = new Error(54106, "You cannot specify opponent when using free entry", HttpStatusCode.Forbidden);
            public static Error FreeEntryCannotBeUsedForHigherTier = new Error(54107, "Free entry can only be used to enter lowest tier", HttpStatusCode.Forbidden);
            public static Error MaxInvitesPerDayExceeded = new Error(54108, "Daily cap of pvp wagering invites per day reached", HttpStatusCode.Forbidden);
            public static Error CannotAcceptNonPvPWageringGame = new Error(54109, "You cannot accept challenge for non pvp wagering game", HttpStatusCode.Forbidden);
            public static Error GameAlreadyAccepted = new Error(54110, "Game has already been accepted", HttpStatusCode.Forbidden);
            /// <summary>
            /// Only player 2 may accept a wagering game; any other user gets 54111.
            /// </summary>
            public static Error CannotAcceptGame = new Error(54111, "You must be player 2 to accept game", HttpStatusCode.Forbidden);
            /// <summary>
            /// The player-side blocks 54104 and 54112 to 54114 match the opponent-side codes 54115
            /// to 54118 in order: feature disabled, unusual activity, banned, cheater.
            /// </summary>
            public static Error UnusualActivityDetected = new Error(54112, "PvP Wagering feature disabled because of unusual activity by this player", HttpStatusCode.Forbidden);
            public static Error BannedPlayer = new Error(54113, "PvP Wagering feature disabled because player is banned", HttpStatusCode.Forbidden);
            public static Error CheaterPlayer = new Error(54114, "PvP Wagering feature disabled because player is a cheater", HttpStatusCode.Forbidden);
            public static Error OpponentFeatureDisabled = new Error(54115, "Cannot start PvP Wagering game because feature is not enabled for this opponent", HttpStatusCode.Forbidden);
            public static Error OpponentUnusualActivityDetected = new Error(54116, "Cannot start PvP Wagering game because of unusual activity by opponent", HttpStatusCode.Forbidden);
            public static Error OpponentBanned = new Error(54117, "Cannot start PvP Wagering game because opponent is banned", HttpStatusCode.Forbidden);
            public static Error OpponentCheater = new Error(54118, "Cannot start PvP Wagering game because opponent is a cheater", HttpStatusCode.Forbidden);
        }

        #endregion

        #region DoOvers

        /// <summary>
        /// Do-over failures use codes 55001 to 55004, all answered with 400. There are game and
        /// turn limits, games created before the feature are excluded, and a cost must be
        /// configured.
        /// </summary>
        public static class DoOvers
        {
            public static Error GameLimitReached = new Error(55001, "Do-over game limit reached", HttpStatusCode.BadRequest);
            public static Error TurnLimitReached = new Error(55002, "Do-over turn limit reached", HttpStatusCode.BadRequest);
            public static Error GameNotEligible = new Error(55003, "Do-over not available. Game created prior to feature", HttpStatusCode.BadRequest);
            public static Error CostNotConfigured = new Error(55004, "Do-over cannot be used because configuration does not have cost specified", HttpStatusCode.BadRequest);
        }


        #endregion

        #region Teams

        /// <summary>
        /// Team failures use codes 56001 to 56011 plus 56101 for feed posts. PermissionDenied
        /// answers 403 and MemberNotFound answers 404, while TeamNotFound answers 400 like the
        /// remaining values.
        /// </summary>
        public static class Teams
        {
            public static Error AlreadyOnATeam = new Error(56001, "You are already on a team", HttpStatusCode.BadRequest);
            public static Error NotOnATeam = new Error(56002, "You are not on a team", HttpStatusCode.BadRequest);
            public static Error TeamFull = new Error(56003, "The specified team is full", HttpStatusCode.BadRequest);
            public static Error TeamNotFound = new Error(56004, "The specified team doesn't exist", HttpStatusCode.BadRequest);
            public static Error InviteNotFound = new Error(56005, "The specified invitation is expired doesn't exist", HttpStatusCode.BadRequest);
            public static Error PermissionDenied = new Error(56006, "You do not have permission to perform this team action", HttpStatusCode.Forbidden);
            public static Error AlreadyOnTheTeam = new Error(56007, "The specified user is already a member of the team", HttpStatusCode.BadRequest);
            public static Error ProfanityInTeamName = new Error(56008, "The specified team name contains profanity", HttpStatusCode.BadRequest);
            public static Error TeamNameInUse = new Error(56009, "The specified team name is already in use", HttpStatusCode.BadRequest);
            public static Error MemberNotFound = new Error(56010, "The specified team member does not exist", HttpStatusCode.NotFound);
            public static Error LevelTooLow = new Error(56011, "You are not high enough in level", HttpStatusCode.BadRequest);
            /// <summary>
            /// This class holds no length check; the 512-character limit appears only in this
            /// message text.
            /// </summary>
            public static Error TeamFeedTooLong = new Error(56101, "Feed can't be longer than 512 characters", HttpStatusCode.BadRequest);
        }

        #endregion

        #region Store

        /// <summary>
        /// Store failures use codes 57001 to 57010. Lookups of mappings, price points, store fronts
        /// and listings answer 404, duplicate SKU records answer 500, and the rest answer 403.
        /// </summary>
        public static class Store
        {
            public static Error NoMatchingStore = new Error(57001, "No store front mapping for specified system config value", HttpStatusCode.NotFound);
            public static Error PricePointNotFound = new Error(57002, "The referenced PricePointName does not exist", HttpStatusCode.NotFound);
            public static Error PricePointSkuNotFound = new Error(57003, "No matching PricePointSku for this target", HttpStatusCode.NotFound);
            public static Error StoreFrontNotFound = new Error(57004, "The referenced StoreFront name does not exist", HttpStatusCode.NotFound);
            public static Error StoreListingNotFound = new Error(57005, "The referenced StoreListing name does not exist", HttpStatusCode.NotFound);
            public static Error StoreNotSupported = new Error(57006, "Purchase from the provided Store is not supported.", HttpStatusCode.Forbidden);
            /// <summary>
            /// DuplicatePurchaseTransaction (57007) covers a purchase transaction that has already
            /// been processed; it answers 403 rather than 409.
            /// </summary>
            public static Error DuplicatePurchaseTransaction = new Error(57007, "Attempted to execute a purchase transaction that has already been processed", HttpStatusCode.Forbidden);
            public static Error ConsumableItemCanNotRestored = new Error(57008, "Consumable items can not be restored", HttpStatusCode.Forbidden);
            public static Error DuplicateSkuInPricePointSkuRecords = new Error(57009, "Duplicate Sku record was found in PricePointSkuRecord", HttpStatusCode.InternalServerError);
            public static Error NoDebugPurchaseInProduction = new Error(57010, "Debug purchase is not allowed in Production", HttpStatusCode.Forbidden);
        }

        #endregion

        /// <summary>
        /// Replay detection uses code 58001 with 400. Its message names no cause, so a client can
        /// recognise the replay case only by the code.
        /// </summary>
        public static class Security
        {
            public static Error ReplayRequest = new Error(58001, "The request could not be processed", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Game-configuration failures use codes 59001 to 59005. The two not-found values answer
        /// 404, adding to a sealed key answers 400, and the two user-dependence mismatches answer
        /// 500.
        /// </summary>
        public static class GameConfiguration
        {
            public static Error DefaultGameConfigurationNotFound = new Error(59001, "No game configuration for specified key", HttpStatusCode.NotFound);
            public static Error GameConfigurationNotFound = new Error(59002, "The referenced GameConfiguration does not exist", HttpStatusCode.NotFound);
            public static Error ValueCannotBeAddedToSealedKey = new Error(59003, "Values cannot be added to sealed keys", HttpStatusCode.BadRequest);
            public static Error UserDependentKeyRequired = new Error(59004, "This key is not user dependent and should not be used for ab test or whitelisting", HttpStatusCode.InternalServerError);
            public static Error UserDependentKeyShouldNotUsed = new Error(59005, "This key should not be user dependent", HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// The single scratcher value uses code 60001 with 404, for a scratcher with no commodity
        /// price configured.
        /// </summary>
        public static class Scratchers
        {
            public static Error NoMatchingCommodityPrice = new Error(60001, "No commodity price configured for scratcher", HttpStatusCode.NotFound);
        }

        /// <summary>
        /// Boss-challenge failures use codes 70001 to 70003. A missing challenge answers 404; not
        /// yet available, and a game already active, answer 400.
        /// </summary>
        public static class BossChallenge
        {
            public static Error BossChallengeNotFound = new Error(70001, "BossChallenge was not found", HttpStatusCode.NotFound);
            public static Error BossChallengeNotAvailable = new Error(70002, "BossChallenge is not available yet", HttpStatusCode.BadRequest);
            public static Error BossChallengeGameAlreadyActive = new Error(70003, "A boss challenge game is already active", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Failures of this remote service use codes 71001, 71002, 71004 and 71005, with 71003
        /// unused. Missing user data answers 404, an unresponsive service answers 503, and failed
        /// A/B-test or variable requests answer 500.
        /// </summary>
        public static class LeanPlum
        {
            public static Error UserDataNotFound = new Error(71001, "Leanplum user data was not found", HttpStatusCode.NotFound);
            public static Error LeanPlumUnavailable = new Error(71002, "Leanplum is not responding", HttpStatusCode.ServiceUnavailable);
            public static Error AbTestsRequestFailed = new Error(71004, "Leanplum Ab tests request failed", HttpStatusCode.InternalServerError);
            public static Error VariablesRequestFailed = new Error(71005, "Leanplum variables request failed", HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Tree-climb failures use codes 72001 to 72010. Missing tree or reward answers 404,
        /// unsupported feature or unavailable entry answers 403, and the point, expiry, claim and
        /// completion rules answer 400.
        /// </summary>
        public static class TreeClimb
        {
            public static Error TreeNotFound = new Error(72001, "Tree not found", HttpStatusCode.NotFound);
            public static Error NotEnoughPoints = new Error(72002, "Not enough points acquired", HttpStatusCode.BadRequest);
            public static Error RewardExpired = new Error(72003, "Timed reward has expired", HttpStatusCode.BadRequest);
            public static Error RewardAlreadyClaimed = new Error(72004, "Reward has already been claimed", HttpStatusCode.BadRequest);
            public static Error RewardNotFound = new Error(72005, "Reward not found", HttpStatusCode.NotFound);
            public static Error TreeClimbNotSupported = new Error(72006, "Tree climb is not supported", HttpStatusCode.Forbidden);
            public static Error CannotStartGame = new Error(72007, "Entry is unavailable", HttpStatusCode.Forbidden);
            public static Error PayAheadNotAvailable = new Error(72008, "Pay ahead is not available", HttpStatusCode.BadRequest);
            public static Error AlreadyCompleted = new Error(72009, "Tree has already been completed", HttpStatusCode.BadRequest);
            public static Error TreeExpired = new Error(72010, "Tree has expired", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Maze failures use codes 73001 to 73008. The three not-found cases answer 404, and
        /// coordinates, currency, commodity, no active maze and expiry answer 400.
        /// </summary>
        public static class Maze
        {
            public static Error MazeNotFound = new Error(73001, "Maze not found", HttpStatusCode.NotFound);
            public static Error MazeRewardNotFound = new Error(73002, "Maze reward not found", HttpStatusCode.NotFound);
            public static Error UserMazeNotFound = new Error(73003, "User maze not found", HttpStatusCode.NotFound);
            public static Error InvalidCoordinates = new Error(73004, "Invalid map coordinates", HttpStatusCode.BadRequest);
            public static Error InsufficientMazeCurrency = new Error(73005, "Insufficient maze currency", HttpStatusCode.BadRequest);
            public static Error NoActiveMaze = new Error(73006, "No active maze", HttpStatusCode.BadRequest);
            public static Error InvalidMazeCommodity = new Error(73007, "Invalid maze commodity", HttpStatusCode.BadRequest);
            public static Error MazeExpired = new Error(73008, "Maze has expired", HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Club failures use 74001 when the co-leader limit is reached and 74002 for a user outside
        /// the club, both with 400.
        /// </summary>
        public static class Clubs
        {
            public static Error MaximumCoLeadersReached = new Error(74001, "Club Co-Leaders max has been reached", HttpStatusCode.BadRequest);
            public static Error NotAClubMember = new Error(74002, "User is not a member of the club", HttpStatusCode.BadRequest);
        }

        #endregion
    }
    // ReSharper restore UnusedMember.Global
}
