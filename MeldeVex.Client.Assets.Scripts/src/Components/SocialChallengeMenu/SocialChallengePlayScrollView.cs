/*
 * Manages a social challenge list made of NGUI tables inside a scroll view: a pending-results
 * table, an active-games table and a master table. Init must run before the other members. It
 * creates the header dictionary, hides the suggested-friends root and both entry tables, installs
 * their custom sort comparers and wires the new-game button. Creating a header of the ActiveGames
 * or PendingResults type reveals the matching table. RepositionTables waits until the end of the
 * frame, lays out the two entry tables and then the master table, and resets the scroll position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengePlayScrollView : SocialChallengeScrollView
    {
        [SerializeField]
        internal UIScrollView ScrollView = null;

        [SerializeField]
        private Transform _scrollHeaderCellPrefab = null;

        [SerializeField]
        private UIButton _newGameButton = null;

		[SerializeField]
		internal UITable PendingResultsTable = null;

		[SerializeField]
		internal UITable ActiveGamesTable = null;

        [SerializeField]
        private UITable _masterTable = null;

        [SerializeField]
        private UIWidget _suggestedFriendsRoot = null;

        [SerializeField]
        private UIWidget _suggestedFriendsSpawnContainer = null;

        [SerializeField]
        private UIWidget _socialChallengeWeeklySpawnContainer = null;

        /// <summary>
        /// Holds one header cell per header type. It is created in Init, so HasScrollHeader,
        /// CreateScrollHeader, RemoveHeader and ClearScrollHeaders throw a NullReferenceException
        /// if called before Init.
        /// </summary>
        private Dictionary<EntryHeaderType, SocialChallengeScrollHeaderCell> HeaderCells { get; set; }

        internal event EventHandler StartNewGamePressed;

        internal UIWidget SuggestedFriendsRootWidget
        {
            get { return _suggestedFriendsRoot; }
        }

        internal UIWidget SuggestedFriendsSpawnContainer
        {
            get { return _suggestedFriendsSpawnContainer; }
        }

        internal UIWidget SocialChallengeWeeklySpawnContainer
        {
            get { return _socialChallengeWeeklySpawnContainer; }
        }

        internal void Init()
        {
            HeaderCells = new Dictionary<EntryHeaderType, SocialChallengeScrollHeaderCell>();

            BaseDepth = 20;

            var scrollViewPanel = ScrollView.GetComponent<UIPanel>();
            scrollViewPanel.depth = 2;

            _suggestedFriendsRoot.gameObject.SafeDeactivate();

			PendingResultsTable.sorting = UITable.Sorting.Custom;
			PendingResultsTable.onCustomSort = SortPendingResultsEntries;
			// Each entry table stays hidden until CreateScrollHeader is called with its header
			// type.
			PendingResultsTable.gameObject.SafeSetActive(false);

			ActiveGamesTable.sorting = UITable.Sorting.Custom;
			ActiveGamesTable.onCustomSort = SortActiveGamesEntries;
			ActiveGamesTable.gameObject.SafeSetActive(false);

            _newGameButton.RegisterOnClickDelegate(OnStartNewGamePressed);
        }

        internal bool HasScrollHeader(EntryHeaderType headerType)
        {
            return HeaderCells.ContainsKey(headerType);
        }

        internal void CreateScrollHeader(EntryHeaderType headerType, UITable table, string text)
        {
            // we should never have duplicate headers
            WoFDebug.Assert(!HasScrollHeader(headerType), "Header of type " + headerType + " already exists!");

            // The header is parented under the given table, so that table's comparer sorts it as
            // an ordinary child and places it ahead of the entries. Its width follows the scroll
            // view's transform.
            var headerCell = Instantiate(_scrollHeaderCellPrefab);
            headerCell.gameObject.InitTransform(table.transform);
            var headerCellComponent = headerCell.GetComponent<SocialChallengeScrollHeaderCell>();
            headerCellComponent.HeaderText = text;
            headerCellComponent.WidthStretchTransform = ScrollView.transform;
            HeaderCells[headerType] = headerCellComponent;

			// Other header types only register the cell. Removing or clearing headers never hides
			// a table again.
			switch (headerType)
			{
				case EntryHeaderType.ActiveGames:
					ActiveGamesTable.gameObject.SafeSetActive(true);
					break;
				case EntryHeaderType.PendingResults:
					PendingResultsTable.gameObject.SafeSetActive(true);
					break;
			}
        }

        internal void ClearScrollHeaders()
        {
            foreach (var headerKvp in HeaderCells)
            {
                // Unity's Destroy takes effect later in the frame, before rendering.
                // Co_RepositionTables waits until after rendering, so a reposition requested now
                // lays out the tables without these cells.
                Destroy(headerKvp.Value.gameObject);
            }
            HeaderCells.Clear();
        }

        /// <summary>
        /// Returns true only if a header of that type existed and was destroyed; otherwise it
        /// returns false and changes nothing.
        /// </summary>
        internal bool RemoveHeader(EntryHeaderType headerType)
        {
            if (HasScrollHeader(headerType))
            {
                Destroy(HeaderCells[headerType].gameObject);
                HeaderCells.Remove(headerType);
                return true;
            }
            return false;
        }

        internal void RepositionTables()
        {
            // The Equals(null) check catches a destroyed Unity object that is not a C# null. A
            // coroutine cannot start on an inactive object, so in that case no reposition is
            // queued at all.
            if (gameObject != null && !gameObject.Equals(null) && gameObject.activeInHierarchy)
            {
                StartCoroutine(Co_RepositionTables());
            }
        }

        private IEnumerator Co_RepositionTables()
        {
            yield return new WaitForEndOfFrame();
			// The two entry tables are laid out first, then _masterTable, and finally the scroll
			// view is reset to its start.
			PendingResultsTable.Reposition();
			ActiveGamesTable.Reposition();
            _masterTable.Reposition();
            ScrollView.ResetPosition();
        }

        public void OnStartNewGamePressed()
        {
            // Raises StartNewGamePressed with this view as the sender. Init registers this method
            // on _newGameButton's click.
            StartNewGamePressed.InvokeIfNotNull(this);
        }

		/// <summary>
		/// Places header cells before entries, then orders entries by LastActivityTime with the
		/// oldest first. For example, A at 10:00 and B at 10:05 returns -1, so A comes first. If
		/// the times are equal or either is null, A goes after B.
		/// </summary>
		private int SortPendingResultsEntries(Transform challengeEntryTransformA, Transform challengeEntryTransformB)
		{
			if(challengeEntryTransformA == challengeEntryTransformB)
			{
				return 0;
			}
			
			if(challengeEntryTransformA.GetComponent<SocialChallengeScrollHeaderCell>() != null)
			{
				return -1;
			}
			
			if(challengeEntryTransformB.GetComponent<SocialChallengeScrollHeaderCell>() != null)
			{
				return 1;
			}
			
			// Indexing [0] throws on a child that has no SocialChallengeEntryView, including
			// inactive ones. Every non-header child must therefore carry one.
			var entryA = challengeEntryTransformA.GetComponentsInChildren<SocialChallengeEntryView>(true)[0];
			var entryB = challengeEntryTransformB.GetComponentsInChildren<SocialChallengeEntryView>(true)[0];
			WoFDebug.Assert(entryA != null && entryB != null, "Grid contains object that isn't a SocialChallengeEntryView!");
			
			var lastActivityTimeA = entryA.LastActivityTime;
			var lastActivityTimeB = entryB.LastActivityTime;
			
			if (lastActivityTimeA.HasValue && lastActivityTimeB.HasValue && lastActivityTimeA.Value < lastActivityTimeB.Value)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}

		/// <summary>
		/// Puts header cells first, then challenge requests, then all other entries by
		/// LastActivityTime with the oldest first.
		/// </summary>
		private int SortActiveGamesEntries(Transform challengeEntryTransformA, Transform challengeEntryTransformB)
		{
			if(challengeEntryTransformA == challengeEntryTransformB)
			{
				return 0;
			}
			
			if(challengeEntryTransformA.GetComponent<SocialChallengeScrollHeaderCell>() != null)
			{
				return -1;
			}
			
			if(challengeEntryTransformB.GetComponent<SocialChallengeScrollHeaderCell>() != null)
			{
				return 1;
			}
			
			var entryA = challengeEntryTransformA.GetComponentsInChildren<SocialChallengeEntryView>(true)[0];
			var entryB = challengeEntryTransformB.GetComponentsInChildren<SocialChallengeEntryView>(true)[0];
			WoFDebug.Assert(entryA != null && entryB != null, "Grid contains object that isn't a SocialChallengeEntryView!");

			if (entryA.Status == SocialChallengeEntryView.TurnStatus.ChallengeRequest && entryB.Status != SocialChallengeEntryView.TurnStatus.ChallengeRequest)
			{
				return -1;
			}
			else if(entryB.Status == SocialChallengeEntryView.TurnStatus.ChallengeRequest && entryA.Status != SocialChallengeEntryView.TurnStatus.ChallengeRequest)
			{
				return 1;
			}
			else if(entryA.Status == SocialChallengeEntryView.TurnStatus.ChallengeRequest)
			{
				return 1;
			}
			else if(entryB.Status == SocialChallengeEntryView.TurnStatus.ChallengeRequest)
			{
				return -1;
			}
			
			var lastActivityTimeA = entryA.LastActivityTime;
			var lastActivityTimeB = entryB.LastActivityTime;
			
			// Example: A at 09:00 and B at 09:30, neither a request, returns -1, so A comes first.
			// A null time on either entry places A after B.
			if (lastActivityTimeA.HasValue && lastActivityTimeB.HasValue && lastActivityTimeA.Value < lastActivityTimeB.Value)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
    }
}
