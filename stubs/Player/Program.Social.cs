// Stand-in for the Unity player: what the social suite's prefabs hold that its code looks up and no file holds (see
// Program.cs).
using System.Linq;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Program
    {
        /// <summary>
        /// Each button of the social landing screen holds the label naming it; the friends button's content holds three
        /// avatar slots, each with its player's name and an add button (named for its slot). The friends list's ways to
        /// find friends (Facebook, search by id, a shared link) are item views, loaded by their own names; a friend's entry
        /// shows the friend in a player view of its own name. The friends and find-friends panels show three rows folded.
        /// The particle a reward moment sends to the header (a gift claimed from the inbox) draws on a panel of its own.
        /// The head-to-head menu holds its two tabs, play and history, in that order; a challenge's summaries hold a slot
        /// for each of its two players and each one's results (total, quick-solve bonus, their clips). The puzzle maker's
        /// playlist header and find cells, and the rows of the challenges, opponents and conversations lists and of the
        /// puzzle maker's two lists, are widgets that stretch to the list's width; those of the challenges, conversations and
        /// puzzle maker's lists swipe over one content widget, and a pending puzzle's row holds its creator in a widget. The
        /// find-puzzle screen's code keyboard is a widget. The phone's chat screen is presented (NativeChat).
        /// </summary>
        private static void DescribeSocial()
        {
            NativeChat.Present();
            foreach (var cell in new[]
                     {
                         typeof(SocialChallengePlayOpponentEntryView), typeof(SocialChallengePlayOpponentFacebookEntryView), typeof(SocialChallengePlayOpponentInviteEntryView),
                         typeof(MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.SocialChallengeEntryView), typeof(ChatEntryView),
                         typeof(PuzzleSharePlaylistMyPuzzleEntryView), typeof(PuzzleSharePlaylistPendingPuzzleEntryView)
                     })
                Engine.PrefabContents[cell] = c =>
                {
                    c.gameObject.AddComponent<UIWidget>();
                    c.gameObject.AddComponent<MeldeVex.Client.Assets.Scripts.Utilities.GridCellStretch>();
                };
            // The playlist's header and find cells are prefabs its view holds (its own fields), not views loaded by name.
            Engine.PrefabContents[typeof(MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist.PuzzleSharePlaylistScrollView)] = list =>
            {
                foreach (var cell in new[] { "_headerCellPrefab", "_findCellPrefab" })
                {
                    ((Component)SocialField(list, cell)).gameObject.AddComponent<UIWidget>();
                    ((Component)SocialField(list, cell)).gameObject.AddComponent<MeldeVex.Client.Assets.Scripts.Utilities.GridCellStretch>();
                }
            };
            // The find-puzzle screen's code keyboard is a widget, anchored to the screen's keyboard placeholder.
            Engine.PrefabContents[typeof(MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.PuzzleShareFindPuzzleKeyboardView)] = view => view.gameObject.AddComponent<UIWidget>();
            Engine.PrefabContents[typeof(MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.SocialChallengeMenuView)] = menu =>
                SetSocialField(menu, "_tabs", new[] { "PLAY", "HISTORY" }.Select(tab =>
                {
                    var button = Child(menu.gameObject, tab, typeof(UIButton), typeof(BoxCollider));
                    Child(button, "Label", typeof(UILabel)).GetComponent<UILabel>().text = tab;
                    return button.GetComponent<UIButton>();
                }).ToList());
            foreach (var row in new[] { typeof(MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.SocialChallengeEntryView), typeof(ChatEntryView), typeof(PuzzleSharePlaylistMyPuzzleEntryView), typeof(PuzzleSharePlaylistPendingPuzzleEntryView) })
            {
                var stretchEntry = Engine.PrefabContents[row];
                Engine.PrefabContents[row] = entry =>
                {
                    stretchEntry(entry);
                    typeof(MeldeVex.Client.Assets.Scripts.Utilities.SwipeableEntry.SwipeableEntryView).GetField("_containers", BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(entry, new[] { Child(entry.gameObject, "Content", typeof(UIWidget)).GetComponent<UIWidget>() });
                };
            }
            // A pending puzzle's row fits its creator's player view to the widget that holds it (a bare transform logs an assertion).
            var pendingRow = Engine.PrefabContents[typeof(PuzzleSharePlaylistPendingPuzzleEntryView)];
            Engine.PrefabContents[typeof(PuzzleSharePlaylistPendingPuzzleEntryView)] = row =>
            {
                pendingRow(row);
                ((Component)SocialField(row, "_playerProfileSpawnContainer")).gameObject.AddComponent<UIWidget>();
            };
            foreach (var summary in new[] { typeof(SocialChallengeRoundSummaryView), typeof(SocialChallengeShowSummaryView) })
                Engine.PrefabContents[summary] = view =>
                {
                    typeof(ShowSummaryView).GetField("_playerResultsParents", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view,
                        Enumerable.Range(0, 2).Select(i => Child(view.gameObject, "PlayerResults" + i).transform).ToList());
                    typeof(BaseSocialChallengeSummaryView).GetField("_playerResultUIs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, Enumerable.Range(0, 2).Select(i =>
                    {
                        var results = new BaseSocialChallengeSummaryView.PlayerResultsUI();
                        foreach (var field in typeof(BaseSocialChallengeSummaryView.PlayerResultsUI).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField), false)))
                            field.SetValue(results, field.FieldType == typeof(UnityEngine.Events.UnityEvent) ? new UnityEngine.Events.UnityEvent()
                                : field.FieldType == typeof(Transform) ? Child(view.gameObject, field.Name + i).transform : (object)Child(view.gameObject, field.Name + i, field.FieldType).GetComponent(field.FieldType));
                        return results;
                    }).ToArray());
                };
            Engine.PrefabContents[typeof(MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView.RewardCommodityTransferParticle)] =
                particle => particle.gameObject.AddComponent<UIPanel>();
            Engine.Prefabs["Views/SocialFriendsListItemPlayerView"] = typeof(MeldeVex.Client.Assets.Scripts.Components.PlayerProfile.PlayerView);
            foreach (var panel in new[] { typeof(SocialFriendsListFriendsPanelView), typeof(SocialFindFriendsPanelView) })
                Engine.PrefabContents[panel] = view => typeof(AccordionFoldoutCell).GetField("_collapsedRowsVisible", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(SocialField(view, "_foldoutCell"), 3);
            foreach (var item in new[] { "Facebook", "SearchById", "ShareAndroid" })
                Engine.Prefabs["Views/SocialFindFriends" + item + "View"] = typeof(MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem.SocialFindFriendsItemView);
            Engine.PrefabContents[typeof(SocialLandingButtonView)] = view =>
                ((Component)SocialField(view, "_featureButtonLabel")).transform.SetParent(((Component)SocialField(view, "_featureButton")).transform, false);
            Engine.PrefabContents[typeof(SocialLandingButtonFriendsContentView)] = view =>
            {
                var slots = Enumerable.Range(0, 3).Select(i => new GameObject("Avatar" + i, typeof(UIWidget))).ToArray();
                foreach (var slot in slots) slot.transform.SetParent(view.transform, false);
                SetSocialField(view, "_avatarRoots", slots.Select(s => s.GetComponent<UIWidget>()).ToArray());
                SetSocialField(view, "_playerNameLabels", slots.Select(s => Child(s, "Name", typeof(UILabel)).GetComponent<UILabel>()).ToArray());
                SetSocialField(view, "_addButtons", slots.Select((s, i) => Child(s, "Add" + i, typeof(UIButton), typeof(BoxCollider)).GetComponent<UIButton>()).ToArray());
            };
        }

        private static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static object SocialField(Component view, string name) => view.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);

        private static void SetSocialField(Component view, string name, object value) => view.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, value);
    }
}
