using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Common.Models.Friends;
using MeldeVex.Common.Models.PuzzleShare;
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
	/// <summary>
	/// Controller for the shared-puzzle summary. The host message and the share text depend on
	/// whether the player solved the round, and the creator avatar appears only when the puzzle has
	/// a creator.
	/// </summary>
	public class PuzzleShareShowSummaryViewController : Summaries.ShowSummaryViewController
	{
        /// <summary>
        /// Not referenced in this class.
        /// </summary>
        private const string ImageType = "image/png";

        #region Properties
        private PatSaysViewController PatSaysVC { get; set; }
        private PlayerViewController CreatorPlayerVC { get; set; }
        private FacebookFriend FacebookFriendCreator { get; set; }

        protected override bool UseProgressBar { get { return false; } }
        #endregion

        #region Overrides

        protected override void ViewDidLoad()
        {
            PatSaysVC = this.InstantiateChildUiViewController<PatSaysViewController>();

            var view = GetView<PuzzleShareShowSummaryView>();

            PatSaysVC.ResetTransformToNewParent(view.PatPlaceholder);

            // The creator can be null. In that case no avatar controller is created, so every
            // later use of CreatorPlayerVC must repeat this null check.
            if (Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle.Creator != null)
            {
                CreatorPlayerVC = this.InstantiateChildUiViewController<PlayerViewController>();
                CreatorPlayerVC.ResetTransformToNewParent(view.PlayerAvatarPlaceholder);
            }

            view.RoundOrGameType = "SUMMARY";
            view.SummaryName = "PARTY PUZZLES";
        }

        protected override void ViewWillAppear()
        {
            var view = GetView<PuzzleShareShowSummaryView>();
            var showModel = Singleton<ShowService>.Instance.CurrentShow;

            view.SetClue(showModel.CurrentSharedPuzzle.Clue);

            // With no creator, the name falls back to empty, and the host line then reads "You
            // solved 's Puzzle!".
            var creatorName = showModel.CurrentSharedPuzzle.Creator != null ? showModel.CurrentSharedPuzzle.Creator.TruncatedDisplayName() : string.Empty;

            if (showModel.CurrentRound.PlayerSolvedPuzzle)
            {
                float time = showModel.DeviceBonusRecord.TimeToSolve;
                // The format string has only {0}, so the extra time argument is ignored and never
                // shown.
                PatSaysVC.Init(view.PatPlaceholder, PatAssetHelper.PatSpriteType.ThumbsUp, String.Format("You solved {0}'s Puzzle!", creatorName, (int)time));
            }
            else
            {
                PatSaysVC.Init(view.PatPlaceholder, PatAssetHelper.PatSpriteType.Shrug, String.Format("Nice try, but you didn't solve {0}'s Puzzle.", creatorName));
            }

            // Rendering is asynchronous, so the board texture is set only when the callback fires,
            // which may be after the view has appeared.
            CreateThumb(RenderType.OnlyBoard, (Texture2D texture) => 
                {
                    view.SetBoardTexture(texture);
                });

            if (showModel.CurrentSharedPuzzle.Creator != null)
            {
                CreatorPlayerVC.Init(showModel.CurrentSharedPuzzle.Creator, false, null, false, Components.Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.MainMenu);
            }
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            var view = GetView<PuzzleShareShowSummaryView>();
            // Handlers are attached on appear and detached on disappear, so repeated show and hide
            // cycles do not stack duplicate subscriptions.
            view.ButtonPressed += ContinueButtonHandler;
            view.ShareButtonPressed += ShareButtonPressedHandler;
            // Registers the share click delegate again on every appearance.
            view.RegisterEvents();
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            var view = GetView<PuzzleShareShowSummaryView>();

            view.ShareButtonPressed -= ShareButtonPressedHandler;
            view.ButtonPressed -= ContinueButtonHandler;
        }

        #endregion

        #region Private API
        /// <summary>
        /// Builds the large share image as PNG bytes, together with a message that names the
        /// creator when there is one. With no creator, the message is empty.
        /// </summary>
        private void CreateThumb(System.Action<byte[]> onComplete, bool revealLetters = true)
        {
            string textMessage = string.Empty;

            if (Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle.Creator != null)
            {
                if (Singleton<ShowService>.Instance.CurrentShow.CurrentRound.PlayerSolvedPuzzle)
                {
                    textMessage = String.Format("I solved {0}'s puzzle, see if you can too", Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle.Creator.TruncatedDisplayName());
                }
                else
                {
                    textMessage = String.Format("I couldn't solve {0}'s puzzle. Can you?", Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle.Creator.TruncatedDisplayName());
                }
            }

            Singleton<PuzzleShareManager>.Instance.GetPuzzleBigImageForSharing(Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle, revealLetters, textMessage, onComplete);
        }

        private void CreateThumb(RenderType renderType, System.Action<Texture2D> onComplete)
        {
            Singleton<PuzzleShareManager>.Instance.CreatePuzzleThumb(Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle, renderType, true, onComplete);
        }

        private void ShareButtonPressedHandler(object sender, EventArgs e)
		{
            Singleton<UIService>.Instance.ShowActivityIndicator("Preparing a Message", true);
            // The false argument means revealLetters is off, so the shared image does not give
            // away the answer. The activity indicator is hidden only inside this callback. If the
            // callback never runs, it stays visible.
            CreateThumb((byte[] imageDataBig) =>
			{
                SharedPuzzle pz = Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle;
                Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(new PuzzleShareInfo(PuzzleShareInfo.ActionType.Share, PuzzleShareInfo.PageType.Summary, pz.Id, PuzzleShareInfo.SharingType.TextMessage));
				Singleton<PuzzleShareService>.Instance.SendThroughNativeServices(pz, imageDataBig);
                Singleton<UIService>.Instance.HideActivityIndicator();
            }, false);
        }

        /// <summary>
        /// The Finish event is logged before the base handler runs, while CurrentSharedPuzzle is
        /// still available. The sharing type reads TextMessage even though nothing was shared.
        /// </summary>
        protected override void ContinueButtonHandler(object sender, EventArgs eventArgs)
        {
            SharedPuzzle pz = Singleton<ShowService>.Instance.CurrentShow.CurrentSharedPuzzle;
            Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(new PuzzleShareInfo(PuzzleShareInfo.ActionType.Finish, PuzzleShareInfo.PageType.Summary, pz.Id, PuzzleShareInfo.SharingType.TextMessage));
            base.ContinueButtonHandler(sender, eventArgs);
        }

        #endregion

        /// <summary>
        /// No screen animation, progress bar or progress initialisation on this summary. These
        /// overrides leave the base behaviour empty.
        /// </summary>
        protected override IEnumerator Co_AnimateScreen()
        {        
            yield return null;
        }

        protected override IEnumerator Co_UpdateShowProgressBar()
        {
            yield return null;
        }

        protected override void InitShowProgress()
        {
        }
    }
}
