/*
 * Fills a lobby row with one profile slot per opponent in social games where the device player
 * must act. ViewDidLoad creates a fixed set of PlayerViewController children, one per
 * SupportedPlayers slot, and hooks the row to its enclosing scroll view. Each ViewDidAppear
 * subscribes to the view's button events and rebuilds the slots from SocialChallengeGamesService's
 * game list, and ViewWillDisappear unsubscribes. Button presses are relayed outward as the
 * controller's own events, with the controller as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
	public class SocialRowViewController : ViewController
    {
        internal event EventHandler NewGameRequested;
        internal event EventHandler GameListRequested;
        internal event EventHandler<ProfileButtonPressedArgs> SocialGameRequested;

		private List<PlayerViewController> OpponentVCs { get; set; }

        protected override void ViewDidLoad()
        {
            var view = GetView<SocialRowView>();
			// SupportedPlayers children are made once here, and UpdateProfiles indexes them by
			// slot, so it depends on this having run first.
			OpponentVCs = new List<PlayerViewController>();
			for (int i = 0; i < view.SupportedPlayers; ++i)
			{
				var profileVC = this.InstantiateChildUiViewController<PlayerViewController>(view.ProfileRoots [i].transform, false);
				OpponentVCs.Add (profileVC);
			}

			//fix the scroll parent for the drag scroll bar
			var wrap = transform.parent.parent.gameObject.GetComponent<UIScrollView>();
            // transform.parent.parent needs the row to sit two levels below the UIScrollView
            // object; if there is no grandparent, the lookup throws before the assert runs.
            WoFDebug.Assert(wrap != null, "This View Controller must be immediately under a table in a scrollview");
            view.ScrollParent = wrap;

        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialRowView>();
            // Pairing these with the removals in ViewWillDisappear keeps one subscription per
            // appearance; without the removals, each reappearance would add another and relay
            // every press more than once.
            view.GameListButtonPressed += GameListButtonPressedHandler;
            view.NewGameButtonPressed += NewGameButtonPressedHandler;
            view.ProfileButtonPressed += ProfileButtonPresserHandler;
			UpdateProfiles(SocialChallengeGamesService.Instance.GameListItems);
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialRowView>();
            view.GameListButtonPressed -= GameListButtonPressedHandler;
            view.NewGameButtonPressed -= NewGameButtonPressedHandler;
            view.ProfileButtonPressed -= ProfileButtonPresserHandler;
        }

        private void NewGameButtonPressedHandler(object sender, EventArgs args)
        {
            NewGameRequested.InvokeIfNotNull(this);
        }

        private void GameListButtonPressedHandler(object sender, EventArgs args)
        {
            GameListRequested.InvokeIfNotNull(this);
        }

        private void ProfileButtonPresserHandler(object sender, ProfileButtonPressedArgs args)
        {
            SocialGameRequested.InvokeIfNotNull(this, args);
        }

        private void UpdateProfiles(Dictionary<string, TurnBasedGameListItem> gameListItems)
        {


            var socialRowView = GetView<SocialRowView>();

            //filter games that need an action to perform (exclude waiting for opponent turns) and sort the rest of the games from the more recent
            var socialGames = gameListItems.Values.ToList();
            // The loop looks only at the first SupportedPlayers games in this order and stops at
            // the first game where the device player has nothing to do, so an actionable game
            // sorted after it is not shown.
            socialGames.Sort(SocialChallengeGamesService.GameListItemComparator);

            var opponentPlayersList = new List<Player>();
            // i walks the sorted games and opponentVCIndex counts filled slots. With 3 slots and
            // games A (actionable), B (unknown opponent), C (actionable), D: A fills slot 0, B is
            // skipped, C fills slot 1, the loop ends at i = 3 without reaching D, and
            // ActivePlayers becomes 2.
            int i, opponentVCIndex = 0;
            for (i = 0; i < socialRowView.SupportedPlayers; i++)
            {
                if (socialGames.Count <= i)
                {
                    break;
                }
                var game = socialGames[i];

                if (!game.DevicePlayerHasActionToPerform())
                {
                    break;
                }
                var opponentId = game.GetOpponentPlayerId();

                if (!SocialChallengeGamesService.Instance.Players.ContainsKey(opponentId))
                {
                    WoFDebug.LogError("skipping invalid friend game opponent");
                    continue;
                }

                var opponent = SocialChallengeGamesService.Instance.Players[opponentId];

                if (opponent.IsInPhantomGame(game))
                {
                    // The phantom data is stored in the game, not in the db, so processing it after the request
                    opponent = (Player)SocialChallengeGamesService.Instance.AppendPhantomDataToPhantomPlayer(game, opponent);
                }

                opponentPlayersList.Add(opponent);

                OpponentVCs[opponentVCIndex].Init(
                    opponent,
                    false,
                    null,
                    false,
                    AnalyticModels.PlayerProfileInfo.OpenContext.MainMenu
                );
                OpponentVCs[opponentVCIndex].SetViewIsVisible(true);
                socialRowView.SetPlayer(opponentVCIndex);
                opponentVCIndex++;
            }
            // With no games the loop exits at once, ActivePlayers is 0 and every slot is hidden
            // below.
            socialRowView.ActivePlayers = opponentVCIndex;
			for (int p = opponentVCIndex; p < socialRowView.SupportedPlayers; ++p)
			{
				OpponentVCs [p].SetViewIsVisible (false); //this optimizes the amount of checks that the update does on this "hidden" View Controller
			}
        }
    }
}
