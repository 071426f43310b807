/*
 * Keeps the client's current signed-in user and runs each account action against the server by
 * building a request with the factory and queueing it on NetworkService. Login, create and
 * account-switch paths end in HandleUserLoginResponse or OnUserLoggedIn, which replace User, write
 * it to DiskBasedCache and rebuild the default network headers before raising UserLoggedInEvent.
 * Update and picture calls require a user, change fields of User in place once the server
 * succeeds, and persist them through UserInfoUpdated. StartedLogin is shared between the explicit
 * Login/Create paths, which set it, Logout, which clears it, and the auto-login pair, which read
 * it to drop their result once an explicit attempt has begun. Initialize sets User from its
 * argument or from the cache.
 */
using System;
using TorneVik.Common;
using JetBrains.Annotations;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Login state lives in User and StartedLogin; every public method either reads these or
    /// changes them, directly or through the helpers at the bottom.
    /// </summary>
    public sealed class UserService : Singleton<UserService>
    {
        #region private fields
        /// <summary>
        /// Fetched once in the constructor and used for every NetworkRequest this class queues.
        /// </summary>
        private readonly NetworkRequestFactory _networkRequestFactory;
        #endregion

        #region public requests
        /// <summary>
        /// A null value means logged out, and IsLoggedIn tests only this. It is replaced by
        /// Initialize, OnUserLoggedIn and Logout, while the update callbacks change fields of the
        /// same instance.
        /// </summary>
        public DeviceUserDto User { get; private set; }
        /// <summary>
        /// True once an explicit Login or Create has begun, and reset only by Logout. While it is
        /// true, auto-login results are reported as Errors.Autologin.Aborted instead of being
        /// applied.
        /// </summary>
        bool StartedLogin { get; set; } 

        public UserService()
        {
            _networkRequestFactory = CommonServiceFactory.GetService<NetworkRequestFactory>();
        }

        /// <summary>
        /// With a user passed in, all work happens before this method returns. Without one, User,
        /// the headers and the callback wait for the cache delegate, and User keeps its old value
        /// until then.
        /// </summary>
        internal void Initialize([CanBeNull] DeviceUserDto initialUser, [CanBeNull] Action callback)
        {
            if (initialUser != null)
            {
                User = initialUser;
                // The user is written back under CacheKey.UserKey, so a later Initialize(null) can
                // read it again.
                DiskBasedCache.Set(CacheKey.UserKey, initialUser);
                NetworkService.BuildDefaultHeaders(initialUser);
                callback?.Invoke();
            }
            else
            {
                // The callback runs inside this delegate, after User and the headers have been set
                // from whatever value the cache returns.
                DiskBasedCache.GetAsync(CacheKey.UserKey, delegate(DeviceUserDto user)
                {
                    User = user;
                    NetworkService.BuildDefaultHeaders(user);

                    callback?.Invoke();
                });
            }
        }

        public bool IsLoggedIn
        {
            get { return User != null; }
        }

        /// <summary>
        /// Only asks the server for login data and reports it. Nothing is stored here, because
        /// AutoLogin is the method that applies a UserLoginResponse.
        /// </summary>
        public void AttemptAutoLogin([NotNull] Action<UserLoginResponse, Error> callback)
        {
            // Runs before the null check on callback, so an existing user gives
            // InvalidOperationException even when callback is null.
            EnsureUserNotAlreadyLoggedIn(throwIfLoggedIn: true);

            if (callback == null) throw new ArgumentNullException("callback");
            NetworkRequest networkRequest = _networkRequestFactory.AutoLogin((response) =>
            {
                // If Login or Create started while this request was in flight, the server's data
                // is dropped and the caller gets null with Aborted.
                if (StartedLogin)
                {
                    callback(null, Errors.Autologin.Aborted);
                }
                else
                {
                    callback(response.Data, response.Error);
                }
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// Applies the response only if no explicit login has started. For example, with
        /// StartedLogin false the user is stored and the callback gets null; with it true nothing
        /// is stored and the callback gets Aborted.
        /// </summary>
        public void AutoLogin([NotNull] UserLoginResponse userLoginResponse, [CanBeNull] Action<Error> callback)
        {
            if (userLoginResponse == null) throw new ArgumentNullException("userLoginResponse");

            if(!StartedLogin)
            {
                OnUserLoggedIn(userLoginResponse);
            }

            if (callback != null) callback(StartedLogin ? Errors.Autologin.Aborted : null);
        }

        public void Login([NotNull] string email, [NotNull] string password, [CanBeNull] Action<Error> callback)
        {
            // An empty string is rejected here as well as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(email)) throw new ArgumentNullException("email");
            if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");

            Login(new UserLoginRequest { Email = email, Password = password }, callback);
        }

        public void Login(SsoType ssoType, [NotNull] string ssoToken, [CanBeNull] Action<Error> callback)
        {
            if (string.IsNullOrEmpty(ssoToken)) throw new ArgumentNullException("ssoToken");

            Login(new UserLoginRequest { SsoType = ssoType, SsoToken = ssoToken }, callback);
        }

        public void Login([NotNull] GameCenterAuthRequest gameCenterAuthRequest, [CanBeNull] Action<Error> callback)
        {
            if (gameCenterAuthRequest == null) throw new ArgumentNullException("gameCenterAuthRequest");

            Login(new UserLoginRequest { GameCenterAuthRequest = gameCenterAuthRequest }, callback);
        }

        /// <summary>
        /// Shared by the three public Login overloads and by UpdateEmail. Passing false for
        /// ensureUserNotAlreadyLoggedIn allows a logged-in guest to be replaced, but a non-guest
        /// still throws.
        /// </summary>
        private void Login(UserLoginRequest userLoginRequest, Action<Error> callback, bool ensureUserNotAlreadyLoggedIn = true)
        {
            // Set first so that any auto-login response still in flight is treated as aborted.
            StartedLogin = true;

            EnsureUserNotAlreadyLoggedIn(throwIfLoggedIn: ensureUserNotAlreadyLoggedIn);

            // On success, HandleUserLoginResponse logs out any current user before storing the new
            // one.
            NetworkRequest networkRequest = _networkRequestFactory.Login(userLoginRequest, (response) => HandleUserLoginResponse(response, callback));
            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// The request carries no credentials; only the name settings are applied, in the private
        /// Create.
        /// </summary>
        public void Create([CanBeNull] Action<Error> callback, string name = null)
        {
            Create(new UserCreateRequest(), name: name, callback: callback);
        }

        public void Create([NotNull] string email, [NotNull] string password, [CanBeNull] Action<Error> callback, string name = null)
        {
            if (string.IsNullOrEmpty(email)) throw new ArgumentNullException("email");
            if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");

            Create(new UserCreateRequest { Email = email, Password = password}, name: name, callback: callback);
        }

        public void Create(SsoType ssoType, [NotNull] string ssoToken, [CanBeNull] Action<Error> callback, string name = null)
        {
            if (string.IsNullOrEmpty(ssoToken)) throw new ArgumentNullException("ssoToken");

            Create(new UserCreateRequest { SsoType = ssoType, SsoToken = ssoToken}, name: name, callback: callback);
        }

        public void Create([NotNull] GameCenterAuthRequest gameCenterAuthRequest, [CanBeNull] Action<Error> callback, string name = null)
        {
            if (gameCenterAuthRequest == null) throw new ArgumentNullException("gameCenterAuthRequest");

            // For Game Center, DisplayName is filled in from PlayerName, independent of the name
            // argument.
            Create(new UserCreateRequest { GameCenterAuthRequest = gameCenterAuthRequest, DisplayName = gameCenterAuthRequest.PlayerName }, name: name, callback: callback);
        }

        private void Create(UserCreateRequest createRequest, string name, Action<Error> callback)
        {
            StartedLogin = true;

            // A null or empty name asks for a generated name. For example, name "Rook" gives
            // AutoGenerateName false and Name "Rook", while null gives true and null.
            createRequest.AutoGenerateName = string.IsNullOrEmpty(name);
            createRequest.Name = name;

            // Unlike the private Login, creation always throws when any user, guest or not, is
            // logged in.
            EnsureUserNotAlreadyLoggedIn(throwIfLoggedIn: true);

            NetworkRequest networkRequest = _networkRequestFactory.CreateAccount(createRequest, response => HandleUserLoginResponse(response, callback));
            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// Tries creation first, using the email and a random GUID password. Only an EmailInUse
        /// error turns this into a login with a password supplied by the caller. An empty email is
        /// rejected inside Create.
        /// </summary>
        public void LoginOrCreate([NotNull] string email, [NotNull] Action<Action<string>> passwordCallBack, [CanBeNull] Action<Error> callback)
        {
            if (passwordCallBack == null) throw new ArgumentNullException("passwordCallBack");

            // An account made on this path has a password the caller never learns; only the login
            // branch below uses a real one.
            Create(email, Guid.NewGuid().ToString(), error =>       // Attempt to create
            {
                if (error != null && error.ErrorCode == Errors.Users.EmailInUse.ErrorCode)      // Email is in use, need to log in
                {
                    // The caller receives a continuation. Calling it with a password starts Login,
                    // and if it is never called, callback is never invoked.
                    passwordCallBack(password => Login(email, password, callback));
                }
                else
                {
                    // Covers both success, where the error is null, and any error other than
                    // EmailInUse.
                    callback?.Invoke(error);       // Success or some other error occurrd
                }
            }); 
        }

        /// <summary>
        /// Runs in the reverse order of the email variant: login first, and creation only when the
        /// server reports SsoTokenHasNoAccount.
        /// </summary>
        public void LoginOrCreate(SsoType ssoType, [NotNull] string ssoToken, [CanBeNull] Action<Error> callback)
        {
            Login(ssoType, ssoToken, error =>
                {
                    if (error != null && error.ErrorCode == Errors.Sessions.SsoTokenHasNoAccount.ErrorCode) // No account for that token, so make one
                    {
                        // Create checks again that no user is logged in. That passes here because
                        // the failed login stored no user.
                        Create(ssoType, ssoToken, callback);
                    }
                    else
                    {
                        callback?.Invoke(error);
                    }
                });
        }

        /// <summary>
        /// Same login-then-create pattern as the SSO variant, keyed on
        /// GameCenterPlayerIdHasNoAccount. The name is forwarded to Create, which also sets
        /// DisplayName from PlayerName.
        /// </summary>
        public void LoginOrCreate([NotNull] GameCenterAuthRequest gameCenterAuthRequest, [CanBeNull] Action<Error> callback, string name = null)
        {
            Login(gameCenterAuthRequest, error =>
            {
                if (error != null && error.ErrorCode == Errors.Sessions.GameCenterPlayerIdHasNoAccount.ErrorCode) // No account for that token, so make one
                {
                    Create(gameCenterAuthRequest, callback, name);
                }
                else
                {
                    callback?.Invoke(error);
                }
            });
        }

        /// <summary>
        /// Sends an email change for the current user. On EmailInUse, and only if a
        /// passwordCallBack was given, the continuation logs into the account that owns the email.
        /// That login replaces the current user and succeeds only when the current user is a guest.
        /// </summary>
        public void UpdateEmail([NotNull] string email, [CanBeNull] Action<Action<string>> passwordCallBack, [CanBeNull] Action<Error> callback)
        {
            RequiresUserLoggedIn();

            if (string.IsNullOrEmpty(email)) throw new ArgumentNullException("email");

            Update(new UserUpdateRequest { Email = email }, error =>       
            {
                if (error != null && error.ErrorCode == Errors.Users.EmailInUse.ErrorCode && passwordCallBack != null)      // Email is in use, need to log in
                {
                    // Passing false skips the any-user check, so EnsureUserNotAlreadyLoggedIn
                    // throws only for a non-guest. A successful login then goes through
                    // HandleUserLoginResponse, which logs out the current user first.
                    passwordCallBack(password => Login(new UserLoginRequest { Email = email, Password = password }, callback, ensureUserNotAlreadyLoggedIn: false));
                }
                else
                {
                    callback?.Invoke(error);
                }
            }); 
        }

        /// <summary>
        /// Probes the token with a login request that is not applied. A different existing account
        /// is offered to userFoundCallback. An unknown token leads to attaching the email through
        /// UpdateEmail. Any other outcome, including success with the same User.Id, reports
        /// response.Error.
        /// </summary>
        public void AttachGooglePlayEmail([NotNull] string googleAccessToken, [NotNull] string email, SsoType ssoType, [NotNull] Action<UserLoginResponse, Action<bool>> userFoundCallback, [CanBeNull] Action<Error> callback)
        {
            RequiresUserLoggedIn();

            if (string.IsNullOrEmpty(googleAccessToken)) throw new ArgumentNullException("googleAccessToken");
            if (string.IsNullOrEmpty(email)) throw new ArgumentNullException("email");
            if (userFoundCallback == null) throw new ArgumentNullException("userFoundCallback");

            var request = new UserLoginRequest { SsoType = ssoType, SsoToken = googleAccessToken };
            NetworkRequest networkRequest = _networkRequestFactory.Login(request, response =>
            {
                // User is read when the response arrives, not when the request was queued.
                if (response.IsSuccess && response.Data.Id != User.Id)      // there's an account with the provided credentials, let's see if the user wants to switch
                {
                    userFoundCallback(response.Data, shouldSwitch =>
                    {
                        if (shouldSwitch)
                        {
                            HandleUserLoginResponse(response, callback);		// switches user
                        }
                        else
                        {
                            callback?.Invoke(Errors.General.UserCancelledOperation);
                        }
                    });
                }
                else if (!response.IsSuccess && response.Error.ErrorCode == Errors.Sessions.SsoTokenHasNoAccount.ErrorCode)       // provided credentials not associated with an account
                {
                    // The null passwordCallBack means an EmailInUse result is passed straight to
                    // callback rather than leading to a login.
                    UpdateEmail(email, null, callback);
                }
                else
                {
                    callback?.Invoke(response.Error);
                }
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// Same probing as AttachGooglePlayEmail, with SsoType.Google fixed. When the token has no
        /// account, control goes to noAccountCallback, and callback is not invoked on that branch.
        /// </summary>
        public void AttachGooglePlay([NotNull] string googleAccessToken, [NotNull] Action<UserLoginResponse, Action<bool>> userFoundCallback, [NotNull] Action noAccountCallback, [CanBeNull] Action<Error> callback)
        {
            RequiresUserLoggedIn();

            if (string.IsNullOrEmpty(googleAccessToken)) throw new ArgumentNullException("googleAccessToken");
            if (userFoundCallback == null) throw new ArgumentNullException("userFoundCallback");
            if (noAccountCallback == null) throw new ArgumentNullException("noAccountCallback");

            var request = new UserLoginRequest { SsoType = SsoType.Google, SsoToken = googleAccessToken };
            NetworkRequest networkRequest = _networkRequestFactory.Login(request, response =>
            {
                if (response.IsSuccess && response.Data.Id != User.Id)      // there's an account with the provided credentials, let's see if the user wants to switch
                {
                    userFoundCallback(response.Data, shouldSwitch =>
                    {
                        if (shouldSwitch)
                        {
                            HandleUserLoginResponse(response, callback);		// switches user
                        }
                        else
                        {
                            callback?.Invoke(Errors.General.UserCancelledOperation);
                        }
                    });
                }
                else if (!response.IsSuccess && response.Error.ErrorCode == Errors.Sessions.SsoTokenHasNoAccount.ErrorCode)       // provided credentials not associated with an account
                {
                    noAccountCallback();
                }
                else
                {
                    callback?.Invoke(response.Error);
                }
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// When the token has no account, it is attached through Update. On success that Update
        /// clears User.IsGuest and persists the user.
        /// </summary>
        public void AttachFacebookAccessToken([NotNull] string facebookAccessToken, bool facebookTimelineEnabled, [NotNull] Action<UserLoginResponse, Action<bool>> userFoundCallback, [CanBeNull] Action<Error> callback)
        {
            RequiresUserLoggedIn();

            if (string.IsNullOrEmpty(facebookAccessToken)) throw new ArgumentNullException("facebookAccessToken");
            if (userFoundCallback == null) throw new ArgumentNullException("userFoundCallback");

            var request = new UserLoginRequest { SsoType = SsoType.Facebook, SsoToken = facebookAccessToken };
            NetworkRequest networkRequest = _networkRequestFactory.Login(request, (response) =>
            {
                if (response.IsSuccess && response.Data.Id != User.Id)      // there's an account with the provided credentials, let's see if the user wants to switch
                {
                    userFoundCallback(response.Data, (shouldSwitch) =>
                    {
                        if (shouldSwitch)
                        {
                            HandleUserLoginResponse(response, callback);		// switches user
                        }
                        else
                        {
                            callback?.Invoke(Errors.General.UserCancelledOperation);
                        }
                    });
                }
                else if (!response.IsSuccess && response.Error.ErrorCode == Errors.Sessions.SsoTokenHasNoAccount.ErrorCode)       // provided credentials not associated with an account
                {
                    // The timeline flag is sent only on this branch; switching to an existing
                    // account does not send it.
                    Update(new UserUpdateRequest { FacebookAccessToken = facebookAccessToken, FacebookTimelineEnabled = facebookTimelineEnabled }, callback);
                }
                else
                {
                    callback?.Invoke(response.Error);
                }
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// A login probe with the Game Center credentials. A different account is offered for
        /// switching, and when SsoTokenHasNoAccount comes back the player id and name are sent as a
        /// GameCenterUpdateRequest instead.
        /// </summary>
        public void AttachGameCenter([NotNull] GameCenterAuthRequest gameCenterAuthRequest, [NotNull] Action<UserLoginResponse, Action<bool>> userFoundCallback, [CanBeNull] Action<Error> callback)
        {
            RequiresUserLoggedIn();

            if (gameCenterAuthRequest == null) throw new ArgumentNullException("gameCenterAuthRequest");
            if (userFoundCallback == null) throw new ArgumentNullException("userFoundCallback");

            var request = new UserLoginRequest { GameCenterAuthRequest = gameCenterAuthRequest };
            var networkRequest = _networkRequestFactory.Login(request, response =>
            {
                if (response.IsSuccess && response.Data.Id != User.Id)      // there's an account with the provided credentials, let's see if the user wants to switch
                {
                    userFoundCallback(response.Data, shouldSwitch =>
                    {
                        if (shouldSwitch)
                        {
                            HandleUserLoginResponse(response, callback);		// switches user
                        }
                        else
                        {
                            callback?.Invoke(Errors.General.UserCancelledOperation);
                        }
                    });
                }
                else if (!response.IsSuccess && response.Error.ErrorCode == Errors.Sessions.SsoTokenHasNoAccount.ErrorCode)       // provided credentials not associated with an account
                {
                    // On success, the private GameCenterUpdateRequest overload copies PlayerId
                    // into User.GameCenterUserId.
                    Update(new GameCenterUpdateRequest { PlayerId = gameCenterAuthRequest.PlayerId, PlayerName = gameCenterAuthRequest.PlayerName }, callback);
                }
                else
                {
                    callback?.Invoke(response.Error);
                }
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// Includes only non-empty strings and a non-null bool. For example, name "" and
        /// displayName "Rook" sends only DisplayName. If nothing qualifies, callback gets null and
        /// no request is queued.
        /// </summary>
        public void Update([CanBeNull] string name, [CanBeNull] string displayName, [CanBeNull] string password, [CanBeNull] bool? promotedBuddiesEnabled, [CanBeNull] Action<Error> callback)
        {
            RequiresUserLoggedIn();

            var hasChangedValue = false;

            var updateRequest = new UserUpdateRequest();

            if(promotedBuddiesEnabled.HasValue)
            {
                updateRequest.PromotedBuddiesEnabled = promotedBuddiesEnabled;
                hasChangedValue = true;
            }

            if (!string.IsNullOrEmpty(name))
            {
                updateRequest.Name = name;
                hasChangedValue = true;
            }

            if (!string.IsNullOrEmpty(displayName))
            {
                updateRequest.DisplayName = displayName;
                hasChangedValue = true;
            }

            if (!string.IsNullOrEmpty(password))
            {
                updateRequest.Password = password;
                hasChangedValue = true;
            }

            if (hasChangedValue)
            {
                Update(updateRequest, callback);
            }
            else
            {
                callback?.Invoke(null);
            }
        }

        /// <summary>
        /// On success, GameCenterUserId is overwritten and UserInfoUpdated runs every time, even if
        /// the id is unchanged.
        /// </summary>
        private void Update(GameCenterUpdateRequest request, Action<Error> callback)
        {
            RequiresUserLoggedIn();

            NetworkRequest networkRequest = _networkRequestFactory.Update(request, (response) =>
            {
                if (response.IsSuccess)
                {
                    User.GameCenterUserId = request.PlayerId;
                    UserInfoUpdated(User);
                }
                callback?.Invoke(response.Error);
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// Does not check for a logged-in user and changes no local state; it only forwards the
        /// server's error.
        /// </summary>
        public void Update(GooglePlayGamesRequest request, Action<Error> callback)
        {
            NetworkRequest networkRequest = _networkRequestFactory.Update(request, (response) =>
            {
                callback?.Invoke(response.Error);
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// After success, each request field that is non-empty and differs from User is copied
        /// over. UserInfoUpdated runs only if at least one field changed. For example, Name "Rook"
        /// while User.Name is already "Rook" persists nothing.
        /// </summary>
        private void Update(UserUpdateRequest updateRequest, Action<Error> callback)
        {
            RequiresUserLoggedIn();

            NetworkRequest networkRequest = _networkRequestFactory.Update(updateRequest, (response) =>
            {
                if (response.IsSuccess)
                {
                    bool userUpdated = false;
                    if (!string.IsNullOrEmpty(updateRequest.Name) && updateRequest.Name != User.Name)
                    {
                        User.Name = updateRequest.Name;
                        userUpdated = true;
                    }

                    if (!string.IsNullOrEmpty(updateRequest.DisplayName) && updateRequest.DisplayName != User.DisplayName)
                    {
                        User.DisplayName = updateRequest.DisplayName;
                        userUpdated = true;
                    }

                    // A new email also clears IsGuest, so the user stops being treated as a guest
                    // by EnsureUserNotAlreadyLoggedIn.
                    if (!string.IsNullOrEmpty(updateRequest.Email) && updateRequest.Email != User.Email)
                    {
                        User.Email = updateRequest.Email;
                        User.IsGuest = false;
                        userUpdated = true;
                    }

                    // A Facebook token always counts as a change, since User has no token field to
                    // compare against.
                    if (!string.IsNullOrEmpty(updateRequest.FacebookAccessToken))
                    {
                        User.IsGuest = false;
                        userUpdated = true;
                    }

                    if (userUpdated)
                    {
                        UserInfoUpdated(User);
                    }

                    // If any link in the chain is null, the lifted comparison is false, so the
                    // event is skipped without an exception.
                    if (response.Data?.FacebookConnectInventives?.Adjustments?.Count > 0)
                    {
                        DomainEvents.Raise(new UserReceivedFacebookConnectAwardsEvent(response.Data.FacebookConnectInventives.Adjustments));
                    }
                }

                // Runs after the local changes, so the callback sees the updated User.
                callback?.Invoke(response.Error);
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// On success, User.UserPicture is replaced with the value the server returns, not built
        /// from imageData.
        /// </summary>
        public void UpdatePicture(byte[] imageData, [CanBeNull] Action<Error> callback = null)
        {
            RequiresUserLoggedIn();

            NetworkRequest networkRequest = _networkRequestFactory.UpdatePicture(new ImageUpload { ImageStream = imageData }, response =>
            {
                if (response.IsSuccess)
                {
                    User.UserPicture = response.Data;

                    UserInfoUpdated(User);
                }

                callback?.Invoke(response.Error);
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// The picture is cleared locally only after the server confirms, so on failure User keeps
        /// its old picture.
        /// </summary>
        public void RemovePicture([CanBeNull] Action<Error> callback = null)
        {
            RequiresUserLoggedIn();

            NetworkRequest networkRequest = _networkRequestFactory.RemovePicture(response =>
            {
                if (response.IsSuccess)
                {
                    User.UserPicture = null;

                    UserInfoUpdated(User);
                }

                callback?.Invoke(response.Error);
            });
        
            NetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// Callers pass the same User instance they just changed. It is persisted before the event
        /// is raised, so handlers that read the cache see the new values.
        /// </summary>
        private static void UserInfoUpdated(DeviceUserDto user)
        {
            DiskBasedCache.Set(CacheKey.UserKey, user);
            DomainEvents.Raise(new UserInfoUpdatedEvent(user));
        }

        /// <summary>
        /// Either token may be null and is sent as given. The callback receives both data and error
        /// whether or not the request succeeds, and AppOpenEvent is raised only on success.
        /// </summary>
        public void Open([CanBeNull] string pushToken, [CanBeNull] string facebookAccessToken, [CanBeNull] Action<OpenResponse, Error> callback)
        {
            RequiresUserLoggedIn();

            OpenRequest openRequest = new OpenRequest {FacebookAccessToken = facebookAccessToken, PushToken = pushToken};

            NetworkRequest networkRequest = _networkRequestFactory.Open(openRequest, response =>
            {
                if (response.IsSuccess)
                {
                    DomainEvents.Raise(new AppOpenEvent(response.Data));
                }

                callback?.Invoke(response.Data, response.Error);
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// With no user, it returns. With a user and throwIfLoggedIn true, it always throws. With
        /// the flag false, it throws only when the user is not a guest.
        /// </summary>
        private void EnsureUserNotAlreadyLoggedIn(bool throwIfLoggedIn)
        {
            if (IsLoggedIn)
            {
                if (throwIfLoggedIn)
                    throw new InvalidOperationException("You are attempting to authenticate and a user is already logged in");

                if (!User.IsGuest)
                    throw new InvalidOperationException("You are attempting to authenticate and a non guest user is already logged in");
            }
        }

        /// <summary>
        /// Public methods call this before validating their arguments, so a missing user is
        /// reported before any ArgumentNullException.
        /// </summary>
        private void RequiresUserLoggedIn()
        {
            if (!IsLoggedIn)
                throw new InvalidOperationException("One must first authenticate before trying to take action on a user.");
        }

        /// <summary>
        /// Every login, create and switch path ends here. The callback always receives
        /// response.Error, after any state change.
        /// </summary>
        private void HandleUserLoginResponse(Response<UserLoginResponse> response, Action<Error> callback)
        {
            if (response.IsSuccess)
            {
                // Reached when a login or create succeeds while someone is signed in, such as an
                // account switch, so the old user's cache and default headers are cleared before
                // the new ones are set.
                if (IsLoggedIn) // If we hit this case, we're likely switching user contexts
                {
                    // Logout also resets StartedLogin and raises UserLoggedOutEvent, so listeners
                    // see the logout before the new login event.
                    Logout();
                }

                OnUserLoggedIn(response.Data);
            }

            if (callback != null) callback(response.Error);
        }

        /// <summary>
        /// Order matters: the user is stored, persisted and used to build headers before the event,
        /// so handlers already see the new identity on requests.
        /// </summary>
        private void OnUserLoggedIn(UserLoginResponse userLoginResponse)
        {
            User = userLoginResponse;
            DiskBasedCache.Set(CacheKey.UserKey, User);

            NetworkService.BuildDefaultHeaders(User);

            // A missing FirstLoginForGame is treated as true; for example, null gives true, and
            // false stays false.
            DomainEvents.Raise(new UserLoggedInEvent(User, userLoginResponse.FirstLoginForGame ?? true, userLoginResponse.FacebookConnectIncentives));
        }
        #endregion

        #region Logout
        /// <summary>
        /// Clearing StartedLogin means auto-login results are applied again afterwards.
        /// UserLoggedOutEvent is raised last, after the state is already empty.
        /// </summary>
        public void Logout()
        {
            StartedLogin = false;
            User = null;

            // The whole cache is flushed rather than removing only CacheKey.UserKey.
            DiskBasedCache.Flush();

            // Passing null rebuilds the headers with no user.
            NetworkService.BuildDefaultHeaders(null);

            DomainEvents.Raise(new UserLoggedOutEvent());
        }
        #endregion
    }
}
