/*
 * Lays out the challenge menu's scroll area as a master table holding two tables, active games and
 * game history, each topped by a foldout header cell made from a prefab. Init must run first,
 * since it creates the header map and hides both tables; creating a header shows its table.
 * Folding a header hides that table's entries beyond the configured default count. It then
 * repositions the tables at the end of the frame and keeps the scroll position. Both tables share
 * one sort comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Configuration;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeHistoryScrollView : SocialChallengeScrollView
    {
        #region Private Serialized Members
        [SerializeField] internal UIScrollView ScrollView;
        [SerializeField] private Transform _scrollHeaderCellPrefab;
        [SerializeField] private UITable _masterTable;
        [SerializeField] internal UIWidget GameHistoryTableHeaderContainer;
        [SerializeField] internal UIWidget NudgeGamesTableHeaderContainer;
        [SerializeField] internal UITable GameHistoryTable;
        [SerializeField] internal UITable NudgeGamesTable;
        [SerializeField] private Transform _patPlaceHolder;
        #endregion

        #region Private Properties

        /// <summary>
        /// Maps each header type to its single header cell; the map is created in Init and emptied
        /// by ClearScrollHeaders.
        /// </summary>
        private Dictionary<EntryHeaderType, SocialChallengeScrollHeaderCell> HeaderCells { get; set; }

        #endregion

        #region Public Properties

        internal Transform PatPlaceHolder { get { return _patPlaceHolder; } }

        /// <summary>
        /// Write-only: the same comparison is given to both entry tables, and both are switched to
        /// custom sorting.
        /// </summary>
        internal Comparison<Transform> GamesEntriesSort
        {
            set
            {
                NudgeGamesTable.sorting = UITable.Sorting.Custom;
                NudgeGamesTable.onCustomSort = value;

                GameHistoryTable.sorting = UITable.Sorting.Custom;
                GameHistoryTable.onCustomSort = value;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Does nothing when no header of that type exists.
        /// </summary>
        internal void EnableFoldoutCell(bool enable, EntryHeaderType type)
        {
            if (!HeaderCells.IsNullOrEmpty() && HeaderCells.ContainsKey(type))
            {
                HeaderCells[type].UseFoldout = enable;
            }
        }

        /// <summary>
        /// Both tables start hidden until CreateScrollHeader adds their header.
        /// </summary>
        internal void Init()
        {
            HeaderCells = new Dictionary<EntryHeaderType, SocialChallengeScrollHeaderCell>();
            BaseDepth = 20;
            UIPanel panel = ScrollView.GetComponent<UIPanel>();
            panel.depth = 2;
            NudgeGamesTable.gameObject.SafeSetActive(false);
            GameHistoryTable.gameObject.SafeSetActive(false);
            NudgeGamesTable.hideInactive = false;
            GameHistoryTable.hideInactive = false;
        }

        internal bool HasScrollHeader(EntryHeaderType headerType)
        {
            return HeaderCells.ContainsKey(headerType);
        }

        internal void CreateScrollHeader(EntryHeaderType headerType, UIWidget headerContainer, UITable table, string text)
        {
            WoFDebug.Assert(!HasScrollHeader(headerType), "Header of type " + headerType + " already exists!");

            var headerTransform = Instantiate(_scrollHeaderCellPrefab);
            headerTransform.gameObject.InitTransform(headerContainer.transform);

            var scrollHeaderCell = headerTransform.GetComponent<SocialChallengeScrollHeaderCell>();
            scrollHeaderCell.HeaderType = headerType;
            scrollHeaderCell.HeaderText = text;
            scrollHeaderCell.WidthStretchTransform = ScrollView.transform;
            // New headers start with foldout enabled and folded out, so all entries are visible
            // until the user folds them.
            scrollHeaderCell.UseFoldout = true;
            scrollHeaderCell.FoldedOut = true;
            scrollHeaderCell.UpdateFoldoutState();
            scrollHeaderCell.FoldOutChanged += FoldOutChangedHandler;

            HeaderCells[headerType] = scrollHeaderCell;

            // Only the two known types activate a table; any other type gets a header but no table
            // is shown.
            switch (headerType)
            {
                case EntryHeaderType.GameHistory:
                    GameHistoryTable.gameObject.SafeSetActive(true);
                    break;
                case EntryHeaderType.ActiveGames:
                    NudgeGamesTable.gameObject.SafeSetActive(true);
                    break;
            } 
        }
        
        /// <summary>
        /// Destroys every header object and empties the map; the tables' active state is left
        /// unchanged.
        /// </summary>
        internal void ClearScrollHeaders()
        {
            foreach (var headerCell in HeaderCells)
            {
                Destroy(headerCell.Value.gameObject);
            }

            HeaderCells.Clear();
        }

        /// <summary>
        /// Returns false, changing nothing, when the type has no header.
        /// </summary>
        internal bool RemoveHeader(EntryHeaderType headerType)
        {
            if (HasScrollHeader(headerType))
            {
                Destroy(HeaderCells[headerType].gameObject);
                HeaderCells.Remove(headerType);
                return true;
            }
            else
            {
                return false;
            }
        }

        internal void RepositionTables(bool resetScrollPosition = true)
        {
            // Coroutines can't be started on an inactive object, so the call is skipped then; the
            // Equals(null) check also catches a destroyed Unity object.
            if (this.gameObject != null && !this.gameObject.Equals(null) && this.gameObject.activeInHierarchy)
            {
                StartCoroutine(Co_RepositionTables(resetScrollPosition));
            }
        }

        IEnumerator Co_RepositionTables(bool resetScrollPosition = true)
        {
            // Waiting for the end of the frame lets entries added or toggled this frame be in
            // place before the tables are repositioned.
            yield return new WaitForEndOfFrame();

            NudgeGamesTable.Reposition();
            GameHistoryTable.Reposition();

            GameHistoryTable.gameObject.SetActive(false);
            GameHistoryTable.gameObject.SetActive(true);

            // The master table is repositioned after both inner tables so it stacks them at their
            // new sizes.
            _masterTable.Reposition();

            if (resetScrollPosition)
            {
                ScrollView.ResetPosition();
            }
        }

        /// <summary>
        /// Every entry is activated first, then entries from index FoldoutDefaultSize onward follow
        /// foldedOut: with a default size of 3 and 5 entries, folding in leaves entries 0 to 2
        /// shown and hides 3 and 4.
        /// </summary>
        private void UpdateFoldoutState(bool foldedOut, List<Transform> listTransforms)
        {
            int itemCounter = 0;

            foreach (Transform transform in listTransforms)
            {
                transform.SafeActivate();

                if (itemCounter > MeldeVex.Client.Assets.Scripts.Configuration.GameConfigurations.SocialChallenge.FoldoutDefaultSize - 1)
                {
                    transform.SafeSetActive(foldedOut);
                }

                itemCounter++;
            }
        }


        private void FoldOutChangedHandler(object sender, FoldoutEventArgs args)
        {
            SocialChallengeScrollHeaderCell headerCell = sender as SocialChallengeScrollHeaderCell;

            WoFDebug.Assert(headerCell != null, "Why sender is not a header cell? something went wrong?");

            switch (headerCell.HeaderType)
            {
                case EntryHeaderType.GameHistory:
                    UpdateFoldoutState(args.FoldedOut, GameHistoryTable.GetChildList());
                    break;
                case EntryHeaderType.ActiveGames:
                    UpdateFoldoutState(args.FoldedOut, NudgeGamesTable.GetChildList());
                    break;
            }

            // The scroll position is kept, so toggling a foldout does not jump the list back to
            // the top.
            RepositionTables(false);
        }
        #endregion
    }
}
