/*
 * Fills the rank-change popup from a leaderboard rank and a player name, then removes itself
 * through the ViewManager when the close button or back button is used. Init has to run before
 * ViewDidLoad, because ViewDidLoad reads Rank and PlayerDisplayName straight away. The rank
 * texture is fetched asynchronously and is applied only if the controller still exists. The close
 * handler is subscribed only between ViewDidAppear and ViewWillDisappear.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeRankChangePopupViewController : ViewController
    {
        /* Member Variables */
        private Action ViewDismissed { get; set; }
        
        private SocialChallengeLeaderboardRank Rank { get; set; }
        private string PlayerDisplayName { get; set; }
        
        /* Public Interface */
        public void Init(SocialChallengeLeaderboardRank rank, string playerDisplayName, Action onComplete = null)
        {
            Rank = rank;
            PlayerDisplayName = playerDisplayName;
            // Stored until dismissal, when it is passed to the ViewManager; it stays null if the
            // caller gave no callback.
            ViewDismissed = onComplete;
        }
        
        /* Life Cycle */
        protected override void ViewDidLoad() 
        {
            AddViewControllerPanel(2040, true);
            
            var view = GetView<SocialChallengeRankChangePopupView>();
            
            // name 
            view.RankTitleName = Rank.Title;
            
            // players name 
            view.PlayerName = string.Format("{0}!", PlayerDisplayName);

            // cash challenge value
            view.CashChallengeValue = Rank.Challenge.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.H2HCurrency);

            // rank texture
            Singleton<VanityAssetHelper>.Instance.GetRankTexture(Rank, (texture) =>
            {
                // The texture callback can arrive after the popup has been dismissed; returning
                // here keeps it from touching a destroyed view.
                if (this.IsInvalidOrDestroyed()) 
                {
                    return;
                }

                // Uses the view captured in ViewDidLoad; the RankTexture setter ignores a missing
                // renderer or material.
                view.RankTexture = texture;
            });
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialChallengeRankChangePopupView>();
            // Paired with the unsubscribe in ViewWillDisappear, so the handler is attached once
            // per appearance and is not stacked if the view appears again.
            view.CloseButtonPressed += CloseButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialChallengeRankChangePopupView>();
            view.CloseButtonPressed -= CloseButtonPressedHandler;
        }

        /* Local Interface */
        protected void CloseButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            // Hands over the callback from Init, so the caller's completion action goes to the
            // ViewManager together with this controller's removal.
            Singleton<ViewManager>.Instance.RemoveViewController(this, ViewDismissed);
        }
    }
}
