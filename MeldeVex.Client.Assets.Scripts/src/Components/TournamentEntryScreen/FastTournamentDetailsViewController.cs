/*
 * Stack screen controller for a single fast-play tier. The call order matters: Init stores the
 * tier DTO, ViewDidLoad passes it to the view and creates the help-button and player-avatar child
 * controllers under the view's containers, ViewDidAppear subscribes to the view's back and play
 * events, and ViewWillDisappear unsubscribes from them. Back resets the lobby departure method and
 * asks the stack owner to pop this screen, then returns the game to its root state. Play passes
 * the stored DTO to the tournament service.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    using System;

    using Components.Help;
    using Components.PlayerProfile;

    using MeldeVex.Client.Assets.Scripts.Constants;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
    using MeldeVex.Client.Assets.Scripts.Services.Rewards;
    using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using Common.Models.FastPlay;
    using TorneVik.Common;

    /// <summary>
    /// Stack screen showing one fast-play tier's name, entry cost and prizes, with a play button
    /// that buys entry.
    /// </summary>
    public class FastTournamentDetailsViewController : ViewController, IStackViewController
    {
        /// <summary>
        /// Raised only by the back handler, which carries the callback that runs after the pop.
        /// </summary>
        public event EventHandler<PopViewControllerEventArgs> PopViewController;

        private HelpButtonViewController HelpButtonVC { get; set; }
        private PlayerViewController PlayerVC { get; set; }

        /// <summary>
        /// Set only by Init and read by ViewDidLoad and the play handler, so if Init was never
        /// called view.Init dereferences null.
        /// </summary>
        private FastPlayTierDto CurrentFastPlayTierDto { get; set; }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // The player header stays collapsed while this screen is shown.
            return new NavigationHeaderStateRequest(PlayerHeader.HeaderConfig.Collapsed());
        }

        /// <summary>
        /// Must be called before the view loads, because ViewDidLoad passes this DTO to the view's
        /// Init.
        /// </summary>
        public void Init(FastPlayTierDto fastPlayTierDto)
        {
            this.CurrentFastPlayTierDto = fastPlayTierDto;
        }

        protected override void ViewDidLoad()
        {
            FastTournamentDetailsView view = this.GetView<FastTournamentDetailsView>();
            view.Init(this.CurrentFastPlayTierDto);
            // The help button is parented to the view's help container and set up with the
            // tournaments-detail help id.
            this.HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(view.HelpButtonSpawnContainer.transform);
            this.HelpButtonVC.Setup(HelpShiftSettings.TournamentsDetailId, view.HelpButtonSpawnContainer);

            this.CreateAndShowPlayerAvatar();
        }

        protected override void ViewDidAppear()
        {
            FastTournamentDetailsView view = this.GetView<FastTournamentDetailsView>();
            // Handlers are added on appear and removed on disappear, so presses during the intro
            // are ignored, and the two methods must stay paired or a second appear would attach
            // the handlers twice.
            view.BackButtonPressed += this.BackButtonPressedHandler;
            view.PlayButtonPressed += this.PlayButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            FastTournamentDetailsView view = this.GetView<FastTournamentDetailsView>();
            view.BackButtonPressed -= this.BackButtonPressedHandler;
            view.PlayButtonPressed -= this.PlayButtonPressedHandler;
        }

        #region Methods

        private void CreateAndShowPlayerAvatar()
        {
            FastTournamentDetailsView view = this.GetView<FastTournamentDetailsView>();
            this.ResizeChildren = true;
            // The null check keeps repeated calls from creating a second avatar.
            if (this.PlayerVC == null)
            {
                this.PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerAvatarSpawnContainer.transform);
                // Keeps the avatar until this screen has finished disappearing, so it does not
                // vanish during the outro.
                this.PlayerVC.DeferRemovalUntilParentDidDisappear = true;
                // The avatar takes the container widget's depth as its base depth, so it draws in
                // the container's depth layer.
                this.PlayerVC.BaseDepth = view.PlayerAvatarSpawnContainer.depth;
                this.PlayerVC.UpdatePlayerAvatar(null);
            }
        }

        #endregion Methods

        #region EventHandlers

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            // The departure method is reset to Unknown before the pop, so leaving by back is never
            // recorded as any other kind of departure.
            Singleton<EventLobbyService>.Instance.DepartureMethod = DepartureMethod.Unknown;
            // ReturnToRootState runs only as the pop's callback, after this screen is removed from
            // the stack.
            this.PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
            {
                GameManager.Instance.ReturnToRootState();
            }, false));
        }

        private void PlayButtonPressedHandler(object sender, EventArgs args)
        {
            // The tier passed is the one stored by Init, which is the same DTO the view used for
            // the name, cost and prizes shown on screen.
            Singleton<TournamentService>.Instance.PurchaseAndEnterTournamentShow(this.CurrentFastPlayTierDto);
        }

        #endregion Event Handlers
    }
}
