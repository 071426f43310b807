/*
 * Wraps the shared lower-level user service singleton with game-specific login, account
 * attachment, profile validation and avatar handling. Each Attach method passes a conflict
 * callback into CheckAccountSwitch, which asks the player whether to switch; accepting runs
 * BeginSwitchAccount, which records the switch, requests the BeginAccountSwitch game state and
 * resumes the flow a frame later. Each completion callback then reports whether a switch is in
 * progress and clears that flag. SwitchAccountInfo is the shared state between these steps, so
 * Initialize must run before any attach or recovery call dereferences it. Avatar changes are
 * published as domain events.
 */
using System;
using System.Linq;
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Constants.Alerts;
using MeldeVex.Client.Assets.Scripts.Services.Alert;

namespace MeldeVex.Client.Assets.Scripts.Services.Users
{
    using MeldeVex.Client.Assets.Scripts.Configuration;
    using Managers;
    using Cymetec.Platform.MessagePack;
    using TorneVik.Client.Services;
    using TorneVik.Common;
    using Networking;
    using Components.Alert;
    using Enums.Alerts;
    using Extensions.CymetecExtensions;
    using Services.Social;
    using Utilities;
    using Services.Achievements;

    /// <summary>
    /// Flags describing the latest account switch. All default to false and AccountType.None, and
    /// CheckAccountSwitch replaces the whole object at the start of every prompt.
    /// </summary>
    public class SwitchAccountInfo
    {
        public SwitchAccountInfo(bool switchingAccounts = false, bool switchedAccount = false, bool firstLoginForGame = false, 
            bool declinedSwitch = false, AccountType switchedType = AccountType.None)
        {
            SwitchingAccounts = switchingAccounts;
            SwitchedAccount = switchedAccount;
            FirstLoginForGame = firstLoginForGame;
            DeclinedSwitch = declinedSwitch;
            SwitchedType = switchedType;
        }

        public AccountType SwitchedType { get; set; }
        public bool SwitchingAccounts { get; set; }
        public bool SwitchedAccount { get; set; }
        public bool FirstLoginForGame { get; set; }
        public bool SwitchedAccountAndFirstLoginForGame
        {
            get
            {
                return SwitchedAccount && FirstLoginForGame;
            }
        }
        /// <summary>
        /// Set only when the Cancel button is pressed. The Google Play and Facebook completion
        /// callbacks read it to sign out of the declined provider.
        /// </summary>
        public bool DeclinedSwitch { get; set; }
    }

    public partial class UserService : TorneVik.Common.Singleton<UserService>, IDomainEventHandler, IDomainEventHandler<FacebookConnectedEvent>
    {
		private readonly TorneVik.Client.Services.UserService _userService = TorneVik.Common.Singleton<TorneVik.Client.Services.UserService>.Instance;

        public UserService()
        {
        }

        public bool IsLoggedIn
        {
            get { return _userService.IsLoggedIn; }
        }

        private Texture2D _userAvatar;

        /// <summary>
        /// Stays null until Initialize or ResetSwitchedAccountInfo creates it.
        /// </summary>
        public SwitchAccountInfo SwitchAccountInfo { get; private set; }

        public string DeviceId
        {
            get { return DeviceInfo.Instance.AndroidId; }
        }

        public DeviceUserDto User
        {
            get { return _userService.User; }
        }

        public int DeviceUserDtoId
        {
            get
            {
                // Requires a logged-in user; the assertion flags a null User before User.Id
                // dereferences it.
                WoFDebug.Assert(User != null, "Do not call this when player hasn't yet logged in!");
                return User.Id;
            }
        }

        public Texture2D UserAvatar
        {
            get
            {
                return _userAvatar;
            }
            // Every assignment raises UserAvatarChangedEvent, including null and a texture equal
            // to the current one.
            private set
            {
                _userAvatar = value;
                DomainEvents.Raise<UserAvatarChangedEvent>(new UserAvatarChangedEvent(_userAvatar));
            }
        }

        public bool NeedToMigrate
        {
            get { return MigrateMsgPackUser.NeedToMigrate(); }
        }

        /// <summary>
        /// Creates SwitchAccountInfo before subscribing to FacebookConnectedEvent, so the switch
        /// state exists before any attach or recovery flow reads it.
        /// </summary>
        public void Initialize()
        {
            ResetSwitchedAccountInfo();
            DomainEvents.RegisterDomainEventHandler<FacebookConnectedEvent>(this);
        }

        public void Migrate()
        {
            var migratedUser = MigrateMsgPackUser.Migrate();
            CompleteAutoLogin(migratedUser);
        }

        public void Login(Action<Error> callback)
        {
            _userService.Create(callback);
        }

        public void Login(GameCenterAuthRequest gameCenterAuthRequest, Action<Error> callback)
        {
            _userService.LoginOrCreate(gameCenterAuthRequest, callback);
        }

        public void LoginWithGoogle(string googleAccessToken, Action<Error> callback)
        {
            _userService.Login(SsoType.GooglePlayGame, googleAccessToken, callback);
        }

        public void CreateWithGoogle(string googleAccessToken, Action<Error> callback)
        {
            _userService.Create(SsoType.GooglePlayGame, googleAccessToken, callback);
        }

        public void AutoLogin(Action<UserLoginResponse, Error> callback)
        {
            _userService.AttemptAutoLogin(callback);
        }

        /// <summary>
        /// Recovery outcomes: an expired or invalid link gets its own alert, any other failure or
        /// missing data gets a generic alert, and success begins an account switch with
        /// AccountType.None and no continuation callback.
        /// </summary>
        public void RecoverAccount(string secret)
        {
            Action<Response> callback = (r) =>
            {
                // A response that is not typed is turned into a failure carrying r.Error, so the
                // checks below can read loginResponse.Data in either case.
                var loginResponse = (r as Response<UserLoginResponse>) ?? Response.Failure<UserLoginResponse>(r.Error);
                if (r.Error != null)
                {
                    if (r.Error.ErrorCode == Errors.Users.ExpiredAccountRecoveryLink.ErrorCode ||
                        r.Error.ErrorCode == Errors.Users.InvalidAccountRecoveryLink.ErrorCode)
                    {
                        AlertService.Instance.AlertUser(new AlertModel(AlertType.Acknowledgment,
                            "Error",
                            "The account recovery link is expired or invalid. Please contact customer support for a new one."),
                            _ =>
                            {
                            });
                        return;
                    }
                }

                if (!r.IsSuccess || loginResponse.Data == null)
                {
                    AlertService.Instance.AlertUser(new AlertModel(AlertType.Acknowledgment,
                            "Error",
                            "Something went wrong while attempting to recovery your account. Try again later. If the problem persists contact customer support for a new link."),
                            _ =>
                            {
                            });
                    return;
                }

                var user = loginResponse.Data;
                // A null FirstLoginForGame is treated as a first login.
                BeginSwitchAccount((user.FirstLoginForGame != null) ? user.FirstLoginForGame.Value : true, AccountType.None);
            };

            var request = WheelNetworkRequestFactory.RecoverAccount(secret, callback);
            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Accept hands off to BeginSwitchAccount, which later calls continueCallback with true.
        /// Cancel marks the switch as declined and continues with false. Any other button continues
        /// with false but leaves DeclinedSwitch unset.
        /// </summary>
        private void CheckAccountSwitch(AccountType accountType, UserLoginResponse user, Action<bool> continueCallback)
        {
            ResetSwitchedAccountInfo();
            var accountTypeDisplayName = AlertUISettings.AccountType.GetAccountTypeDisplayText(accountType);

            AlertModel accountSwitchAlertModel = new AlertModel(
            AlertType.Decision,
                String.Format("Welcome back {0}!", user.GetDisplayName()),
                String.Format("Logging in with {0} will switch progress to that account?  You will lose all current progress.", accountTypeDisplayName))
            {
                ViewResourceName = "DefaultAlertView",

                AcceptButtonText = "LOGIN!",
                CancelButtonText = "NO THANKS",
            };

            AlertService.Instance.AlertUser(
                accountSwitchAlertModel,
                response =>
                {
                    if (response.ButtonTypePressed == AlertButtonType.Accept)
                    {
                        BeginSwitchAccount(user.FirstLoginForGame != null ? user.FirstLoginForGame.Value : true, accountType, continueCallback);
                    }
                    else
                    {
                        if (response.ButtonTypePressed == AlertButtonType.Cancel)
                            SwitchAccountInfo.DeclinedSwitch = true;

                        continueCallback(false);
                    }
                });
        }

        /// <summary>
        /// Sets the switch flags before requesting the BeginAccountSwitch state. The continuation
        /// waits until the end of the next frame. EndAccountSwitch is requested only after the
        /// callback has run. BeginAccountSwitchEvent is raised at once, before the deferred
        /// callback.
        /// </summary>
        private void BeginSwitchAccount(bool firstLoginForGame, AccountType accountType, Action<bool> callback = null)
        {
            SwitchAccountInfo.SwitchingAccounts = true;
            SwitchAccountInfo.SwitchedAccount = true;
            SwitchAccountInfo.FirstLoginForGame = firstLoginForGame;
            SwitchAccountInfo.SwitchedType = accountType;
            GameManager.Instance.RequestState("BeginAccountSwitch");
            GameManager.Instance.DeferToEndOfNextFrame(() =>
            {
                callback.SafeCall(true);
                GameManager.Instance.RequestState("EndAccountSwitch");
            });
            DomainEvents.Raise(new BeginAccountSwitchEvent());
        }

        /// <summary>
        /// The completion callback reports SwitchingAccounts and then clears it, so the caller sees
        /// true only for the attach that triggered a switch. SwitchedAccount stays true until the
        /// next reset.
        /// </summary>
        public void AttachGooglePlay(string googleAccessToken, Action noAccountFoundCallback, Action<Error, bool> callback)
        {
            _userService.AttachGooglePlay(googleAccessToken,
                (user, action) =>
                {
                    CheckAccountSwitch(AccountType.GooglePlay, user, action);
                },
                noAccountFoundCallback,
                (error) =>
                {
                    if (SwitchAccountInfo.DeclinedSwitch)
                        DeviceManagement.Instance.SignOutGooglePlayService();

                    callback.SafeCall(error, SwitchAccountInfo.SwitchingAccounts);

                    SwitchAccountInfo.SwitchingAccounts = false;
                });
        }

        /// <summary>
        /// Unlike the Google Play and Facebook variants, declining here triggers no sign-out.
        /// </summary>
        public void AttachGameCenter(GameCenterAuthRequest request, Action<Error, bool> callback)
        {
            _userService.AttachGameCenter(request, (user, action) =>
            {
                CheckAccountSwitch(AccountType.GameCenter, user, action);
            },
            (error) =>
            {
                callback.SafeCall(error, SwitchAccountInfo.SwitchingAccounts);
                SwitchAccountInfo.SwitchingAccounts = false;
            });
        }

        public void AttachFacebookAccessToken(string facebookAccessToken, Action<Error, bool> callback)
        {
            _userService.AttachFacebookAccessToken(facebookAccessToken, false,
                (user, action) =>
                {
                    CheckAccountSwitch(AccountType.Facebook, user, action);
                },
                (error) =>
                {
                    if (SwitchAccountInfo.DeclinedSwitch)
                        FacebookService.Instance.Logout();

                    callback.SafeCall(error, SwitchAccountInfo.SwitchingAccounts);

                    SwitchAccountInfo.SwitchingAccounts = false;
                });
        }

        public void UpdateGoogleInfo(string authCode, Action<Error> callback)
        {
            var googlePlayGamesRequest = new GooglePlayGamesRequest
            {
                AuthCode = authCode, 
            };
            _userService.Update(googlePlayGamesRequest, callback);
        }

        /// <summary>
        /// Only the characters of a non-null displayName are checked, not its length. An invalid
        /// name throws before any request is sent.
        /// </summary>
        public void UpdateUser(string name = null, string displayName = null, string password = null,
            bool? promotedFriendEnabled = null, Action<Error> callback = null)
        {
            if (displayName != null && !AreDisplayNameCharsValid(displayName))
            {
                throw new InvalidOperationException("Displayname is invalid, please ensure valid display name before trying to update user");
            }
            _userService.Update(name, displayName, password, promotedFriendEnabled, callback);
        }

        public void UpdateUserEmail(string email, Action<Error> callback = null)
        {
            if (!IsEmailValid(email))
            {
                throw new InvalidOperationException("Email is invalid, please ensure valid Email before trying to update");
            }

            _userService.UpdateEmail(email, null, callback);
        }

        public void CompleteAutoLogin(UserLoginResponse userLoginResponse)
        {
            _userService.AutoLogin(userLoginResponse, null);
        }

        /// <summary>
        /// Deletes every PlayerPrefs key of the app, not only user data, before logging out.
        /// </summary>
        public void Logout()
        {
            PlayerPrefs.DeleteAll();
            _userService.Logout();
        }

        /// <summary>
        /// Both bounds are inclusive: with bounds 3 and 12, a 12-character name passes and a
        /// 13-character name fails. A null name throws on Length.
        /// </summary>
        public static bool IsDisplayNameLengthValid(string displayName)
        {
            var displayNameLength = displayName.Length;
            return displayNameLength >= GameConfigurations.PlayerProfile.DisplayNameMinLength
                && displayNameLength <= GameConfigurations.PlayerProfile.DisplayNameMaxLength;
        }

        /// <summary>
        /// A display name may hold letters and digits only; an empty name has no invalid
        /// character, a null one is not valid.
        /// </summary>
        public static bool AreDisplayNameCharsValid(string displayName)
        {
            return displayName != null && displayName.All(char.IsLetterOrDigit);
        }

        /// <summary>
        /// The character check runs first, so a null name returns false instead of reaching the
        /// length check that would throw.
        /// </summary>
        public static bool IsDisplayNameValid(string displayName)
        {
            return AreDisplayNameCharsValid(displayName) &&
                IsDisplayNameLengthValid(displayName);
        }

        public static bool IsEmailValid(string email)
        {
            return email.IsValidEmailAddress();
        }

        /// <summary>
        /// Without a logged-in user, this returns without sending a request or invoking the
        /// callback.
        /// </summary>
        public void AppOpen(string pushToken, string facebookAccessToken, Action<OpenResponse, Error> callback = null)
        {
            if (User == null)
            {
                return;
            }

            _userService.Open(pushToken, facebookAccessToken, callback);
        }

        public void RemoveUserPicture(Action<Error> callback = null)
        {
            // On success, raises the binary event with null, then clears UserAvatar, which raises
            // UserAvatarChangedEvent with null. The callback receives the error either way.
            _userService.RemovePicture(
                error =>
                {
                    if (error == null)
                    {
                        DomainEvents.Raise(new UserAvatarBinaryChangedEvent(null));
                        UserAvatar = null;
                    }
                    callback.SafeCall(error);
                });
        }

        /// <summary>
        /// A texture with the same native texture ID as the current avatar completes at once with
        /// no error. Otherwise the local avatar and its change event are updated before the upload
        /// and are not rolled back if it fails; the binary event is raised only on success. A null
        /// texture throws.
        /// </summary>
        public void UpdateUserPicture(Texture2D texture, Action<Error> callback = null)
        {
            if (UserAvatar != null && UserAvatar.GetNativeTextureID() == texture.GetNativeTextureID())
            {
                callback.SafeCall(null);
                return;
            }

            UserAvatar = texture;

            // The encoded bytes are captured by the closure, so the success event carries exactly
            // what was uploaded.
            var imageData = texture.EncodeToJPG();
            _userService.UpdatePicture(
                imageData,
                error =>
                {
                    if (error == null)
                    {
                        DomainEvents.Raise(new UserAvatarBinaryChangedEvent(imageData));
                    }
                    callback.SafeCall(error);
                });
        }

        public void ResetSwitchedAccountInfo()
        {
            SwitchAccountInfo = new SwitchAccountInfo();
        }

        /// <summary>
        /// Returns false only after a switch of the same type. After a Facebook switch,
        /// NeedLogout(Facebook) is false and NeedLogout(GameCenter) is true. Before any switch, it
        /// is true for every type.
        /// </summary>
        public bool NeedLogout(AccountType type)
        {
            var notNeedLogout = SwitchAccountInfo.SwitchedAccount && (type == SwitchAccountInfo.SwitchedType);
            return !notNeedLogout;
        }

        public void Handle(FacebookConnectedEvent evt)
        {
            // Needs a logged-in User. The Facebook first name is applied only when the user has no
            // custom name and the name passes both character and length checks; update errors are
            // only logged.
            if (!User.HasCustomName)
            {
                var firstName = FacebookService.Instance.FacebookInfo.FirstName;
                if (IsDisplayNameValid(firstName))
                {
                    UpdateUser(
                        displayName: firstName,
                        callback: error =>
                        {
                            if (error != null)
                            {
                                WoFDebug.LogCommonError(error);
                                WoFDebug.RecordCustomStackTracePoint(error.MessageIfValid(), error);
                            }
                        });
                }
            }
        }
    }
}
