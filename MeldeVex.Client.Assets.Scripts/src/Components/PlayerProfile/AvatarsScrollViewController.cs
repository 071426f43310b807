/*
 * Drives avatar selection. AvatarVCs holds one AvatarViewController per avatar, keyed by carousel
 * page: the Facebook avatar sits at page 0 and each configured default avatar at its list position
 * plus one. SetupView starts the carousel on the player's equipped avatar, subscribes to carousel
 * and button events, and fades that avatar out; ShowFadedAvatar fades it back in. Page changes
 * move the selection and swap between the connect and confirm buttons. Confirming equips the
 * avatar through the profile service and, for the Facebook avatar, also uploads it as the user
 * picture before raising SelectionConfirmed. FinalizeView removes every subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    /// <summary>
    /// Controller that manages avatar's selection process.
    /// </summary>
    public class AvatarsScrollViewController : ViewController
    {
        #region Constants

        /// <summary>
        /// -1 means nothing is selected yet. Page 0 is reserved for the Facebook avatar and is also
        /// the fallback start page.
        /// </summary>
        const Int32 InvalidAvatarIndex = -1;
        const Int32 FacebookAvatarIndex = 0;

        #endregion

        #region Fields & Enums & Event

        public event EventHandler CancelPressed;
        public event EventHandler SelectionConfirmed;

        /// <summary>
        /// Set by the carousel's scroll-started event and cleared by its scroll-finished event.
        /// </summary>
        Boolean _isScrolling = false;
        Int32 _currentAvatarSelectedId = InvalidAvatarIndex;

        #endregion

        #region Properties

        /// <summary>
        /// Keys are carousel page indices: 0 for the Facebook avatar and 1..N for N configured
        /// defaults. With three defaults the keys are 0, 1, 2 and 3. ViewDidAppear replaces it with
        /// a new dictionary.
        /// </summary>
        Dictionary<Int32, AvatarViewController> AvatarVCs { get; set; }

        /// <summary>
        /// True while a page scroll is animating or the user is dragging the carousel.
        /// </summary>
        Boolean ScrollingInProgress {
            get { return _isScrolling || GetView<AvatarsScrollView>().Dragging; }
        }

        // Avatar to be faded. 
        AvatarViewController FadedAvatar { get; set; }

        /// <summary>
        /// Finds the page of the equipped avatar by matching its key against AvatarVCs. Page 0 is
        /// returned when the profile, player, vanity items or key is missing, or when no avatar
        /// matches; in that last case First throws and the catch logs the key. For example, a key
        /// equal to the second configured default returns page 2.
        /// </summary>
        Int32 StartItemIndex {
            get {
                var localProfile = PlayerProfileService.Instance.LocalPlayerProfile;
                if (localProfile != null && localProfile.Player != null && localProfile.Player.VanityItems != null) {
                    String avatarKey = localProfile.Player.VanityItems.AvatarKey;
                    if (!String.IsNullOrEmpty(avatarKey)) {
                        try {
                            KeyValuePair<Int32, AvatarViewController> first = AvatarVCs.First(avatarKvp => avatarKvp.Value.AvatarKey == avatarKey);
                            return first.Key;
                        } catch {
                            WoFDebug.LogError("No such default avatar found. Avatar key : " + avatarKey);
                        }
                    }
                }

                // First avatar in case something gone wrong
                return FacebookAvatarIndex;
            }
        }

        Int32 CurrentAvatarSelectedId {
            get { return _currentAvatarSelectedId; }

            // Indices outside 0..Count-1 are asserted and ignored, and so is a repeat of the
            // current index. Otherwise the new avatar is marked selected before the old one is
            // cleared; coming from -1 there is nothing to clear. Example: moving from 2 to 3
            // selects avatar 3, deselects avatar 2 and stores 3.
            set {
                Boolean newSelectedIndexValid = value >= 0 && value < AvatarVCs.Count && value != InvalidAvatarIndex;
                WoFDebug.Assert(newSelectedIndexValid, "Selected avatar id on avatar carousel is invalid");

                if (newSelectedIndexValid && _currentAvatarSelectedId != value) {
                    AvatarVCs[value].SetSelected(true);

                    if (_currentAvatarSelectedId != InvalidAvatarIndex) {
                        AvatarVCs[_currentAvatarSelectedId].SetSelected(false);
                    }

                    _currentAvatarSelectedId = value;
                }
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Reverses FadeCurrentAvatarWithAlpha and then drops the reference. FadedAvatar is set
        /// only between a fade and this call.
        /// </summary>
        public void ShowFadedAvatar ()
        {
            WoFDebug.Assert(FadedAvatar != null, "Do not call this method before the initialization");
            FadedAvatar.SetViewVisibilityWithAlpha(true);
            FadedAvatar = null;
        }

        /// <summary>
        /// Keeps the faded avatar so ShowFadedAvatar restores that one, even if the selection has
        /// moved since.
        /// </summary>
        void FadeCurrentAvatarWithAlpha ()
        {
            FadedAvatar = AvatarVCs[CurrentAvatarSelectedId];
            FadedAvatar.SetViewVisibilityWithAlpha(false);
        }

        #endregion

        #region Methods & Events Handlers

        /// <summary>
        /// Order matters. The carousel is initialised before the selection is set, and the
        /// selection must exist before UpdateActionButtons and the fade read it. StartItemIndex is
        /// evaluated twice, once for the start page and once for the selection.
        /// </summary>
        void SetupView ()
        {
            AvatarsScrollView avatar = GetView<AvatarsScrollView>();
            avatar.Init(SelectionHasChanged, StartItemIndex);
            CurrentAvatarSelectedId = StartItemIndex;
            UpdateActionButtons();

            avatar.BasePanelDepth = UISettings.BaseDepths.PlayerProfileDepths.PlayerProfileAvatarCarouselDepth;

            avatar.ScrollingFinishedEvent += ScrollingPageCompletedHandler;
            avatar.ScrollStartedEvent += ScrollingPageStartedHandler;

            avatar.ConfirmButtonPressed += ConfirmAvatarChangingHandler;
            avatar.ConnectToFacebookButtonPressed += ConnectToFacebookHandler;
            avatar.CancelButtonPressed += CancelChoosingHandler;

            FadeCurrentAvatarWithAlpha();
        }

        /// <summary>
        /// Undoes SetupView's subscriptions and also detaches the per-avatar click handlers added
        /// in CreateAvatarViewController.
        /// </summary>
        void FinalizeView ()
        {
            AvatarsScrollView avatar = GetView<AvatarsScrollView>();
            avatar.ScrollingFinishedEvent -= ScrollingPageCompletedHandler;
            avatar.ScrollStartedEvent -= ScrollingPageStartedHandler;

            avatar.ConfirmButtonPressed -= ConfirmAvatarChangingHandler;
            avatar.ConnectToFacebookButtonPressed -= ConnectToFacebookHandler;
            avatar.CancelButtonPressed -= CancelChoosingHandler;

            if (!AvatarVCs.IsNullOrEmpty()) {
                foreach (var avatarKvp in AvatarVCs) {
                    avatarKvp.Value.AvatarClicked -= OnAvatarClickedHandler;
                }
            }
        }

        /// <summary>
        /// Does nothing once the view is invalid or destroyed, because this also runs from the
        /// asynchronous login callback. The connect button appears only when the Facebook avatar is
        /// selected and no Facebook session exists; every other case shows confirm.
        /// </summary>
        void UpdateActionButtons ()
        {
            AvatarsScrollView avatar = GetView<AvatarsScrollView>();

            if (avatar.IsInvalidOrDestroyed()) {
                return;
            }

            if (CurrentAvatarSelectedId == FacebookAvatarIndex && !FacebookService.Instance.IsFacebookConnected) {
                avatar.ShowConnectButton();
            } else {
                avatar.ShowConfirmButton();
            }
        }

        /// <summary>
        /// The Facebook avatar takes key 0 first, so default avatar i gets key i + 1. For defaults
        /// [a, b] this gives a=1 and b=2.
        /// </summary>
        void CreateAvatars ()
        {
            // Create Facebook avatar manually because it wasn't created from the configuration as default avatar
            CreateFacebookAvatar();

            List<String> defaultAvatars = GameConfigurations.PlayerProfile.DefaultAvatars;
            for (int i = 0; i < defaultAvatars.Count; ++i) {
                CreateAvatarViewController(defaultAvatars[i], i + 1);
            }
        }

        void CreateFacebookAvatar ()
        {
            // Passes false for defaultAvatar, because this entry does not come from the configured
            // default list.
            CreateAvatarViewController("FacebookAvatarKey", FacebookAvatarIndex, false);
        }

        void CreateAvatarViewController (String avatarKey, Int32 index, Boolean defaultAvatar = true)
        {
            // Each item is parented under the carousel's item container, added as a child
            // controller, stored under its page index and subscribed for clicks. Dictionary.Add
            // throws if the index is already present.
            AvatarViewController item = ViewControllerExtensions.InstantiateViewController<AvatarViewController>(GetView<AvatarsScrollView>().ItemContainerTransform);
            item.Init(avatarKey, defaultAvatar);
            AddChild(item);

            AvatarVCs.Add(index, item);
            item.AvatarClicked += OnAvatarClickedHandler;
        }

        protected override void ViewDidAppear ()
        {
            // Rebuilt on every appearance before any avatars are created.
            AvatarVCs = new Dictionary<Int32, AvatarViewController>();

            CreateAvatars();
        }

        protected override void ViewWillBecomeVisible ()
        {
            SetupView();
        }

        protected override void ViewWillDisappear ()
        {
            FinalizeView();
        }

        /// <summary>
        /// Page-change callback given to the carousel in SetupView. The page index is used directly
        /// as the AvatarVCs key.
        /// </summary>
        void SelectionHasChanged (Int32 newPageIndex)
        {
            CurrentAvatarSelectedId = newPageIndex;
            UpdateActionButtons();
        }

        /// <summary>
        /// Only scrolls the carousel to the clicked avatar and does not set the selection itself.
        /// The page is found by matching AvatarKey, so the first entry with that key wins.
        /// </summary>
        void OnAvatarClickedHandler (object sender, System.EventArgs args)
        {
            var avatarVC = sender as AvatarViewController;
            WoFDebug.Assert(avatarVC != null);

            Int32 avatarIndex = AvatarVCs.First(avatarKvp => avatarKvp.Value.AvatarKey == avatarVC.AvatarKey).Key;
            GetView<AvatarsScrollView>().ScrollToPage(avatarIndex);
        }

        void ScrollingPageCompletedHandler (System.Object sender, EventArgs args)
        {
            _isScrolling = false;
        }

        void ScrollingPageStartedHandler (System.Object sender, EventArgs args)
        {
            _isScrolling = true;
        }

        /// <summary>
        /// The Facebook check and the avatar key are captured before the asynchronous calls. On an
        /// equip error the handler logs and alerts. On success it reads the selected avatar's
        /// texture; a Facebook avatar with a texture also goes through UpdateUserPicture before
        /// finishing, and other avatars finish at once.
        /// </summary>
        void ConfirmAvatarChangingHandler (object sender, EventArgs args)
        {
            bool facebookAvatar = CurrentAvatarSelectedId == FacebookAvatarIndex;
            String avatarId = AvatarVCs[CurrentAvatarSelectedId].AvatarKey;
            // Finishing raises UserAvatarChangedEvent with the texture, then SelectionConfirmed,
            // then records the analytics event.
            Action<Texture2D> finishedCallback = texture => {
                // Notification has to be send because headers should be redrawn
                DomainEvents.Raise(new UserAvatarChangedEvent(texture));

                SelectionConfirmed.InvokeIfNotNull(this);

                AnalyticsService.Instance.TrackAvatarChanged(avatarId);
            };

            Action<Error> finishedWithErrorCallback = error => {
                WoFDebug.LogCommonError(error);
                AlertService.Instance.AlertGenericNetworkError(error);
            };

            UIService.Instance.ShowActivityIndicator("Setting avatar", true, false);
            PlayerProfileService.Instance.EquipAvatar(avatarId, error => {
                UIService.Instance.HideActivityIndicator();

                // Player profile avatar key didn't update and texture for it isn't loaded
                if (error != null) {
                    finishedWithErrorCallback(error);
                    return;
                }

                // When the texture is null the change is still confirmed, but no avatar changed
                // event is raised.
                Texture2D texture = AvatarVCs[CurrentAvatarSelectedId].AvatarTexture;

                // Only the Facebook avatar needs the second server call. If that upload fails, the
                // error is reported and no confirmation is raised.
                if (texture != null) {
                    if (facebookAvatar) {
                        UIService.Instance.ShowActivityIndicator("Setting avatar", true, false);
                        UserService.Instance.UpdateUserPicture(texture, updateError => {
                            UIService.Instance.HideActivityIndicator();

                            // Player profile avatar image is not updated on server
                            if (updateError != null) {
                                finishedWithErrorCallback(updateError);

                            } else {
                                finishedCallback(texture);
                            }
                        });
                    } else {
                        finishedCallback(texture);
                    }
                } else {
                    SelectionConfirmed.InvokeIfNotNull(this);

                    AnalyticsService.Instance.TrackAvatarChanged(avatarId);
                }
            });
        }

        /// <summary>
        /// The analytics context is set before login so the connection is attributed to the profile
        /// screen. On success the Facebook avatar is set up and the buttons are refreshed, so
        /// confirm replaces connect. On error only the indicator is hidden.
        /// </summary>
        void ConnectToFacebookHandler (object sender, EventArgs args)
        {
            UIService.Instance.ShowActivityIndicator("Loading", true, true);
            AnalyticsService.Instance.LastFacebookConnectContext = ConnectionInfo.FacebookConnectContext.PlayerProfile;

            FacebookService.Instance.LoginWithFacebook((error, switchedAccounts) => {
                if (error == null) {
                    AvatarVCs[FacebookAvatarIndex].SetupFacebookAvatar();
                    UpdateActionButtons();
                }

                UIService.Instance.HideActivityIndicator();
            });
        }

        void CancelChoosingHandler (object sender, EventArgs args)
        {
            CancelPressed.InvokeIfNotNull(this);
        }

        #endregion
    }
}
