/*
 * Builds and lays out the puzzle share playlist from NGUI tables: a master table, a table for
 * pending puzzles and a table for the user's own puzzles. Each of the two inner tables can get a
 * header cell, and the pending table also gets one find cell at its end. Headers are stored one
 * per puzzle type in a dictionary, and the find cell is created once and reused, so repeated calls
 * don't add duplicate cells. Init must run before the other methods because it creates that
 * dictionary. After cells are added or removed, RepositionTables lays out the tables and then
 * refits the background.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Constants;


namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist
{
    public class PuzzleSharePlaylistScrollView : View
    {
        [SerializeField]
        UIScrollView _scrollView;

        [SerializeField]
        PuzzleSharePlaylistTableHeaderCell _headerCellPrefab;

        [SerializeField]
        PuzzleSharePlaylistTableFindCell _findCellPrefab;

        [SerializeField]
        internal UITable MasterTable;

        [SerializeField]
        internal UITable PendingPuzzlesTable;

        [SerializeField]
        internal UITable MyPuzzlesTable;

        [SerializeField]
        EnvelopContent _tableBackgroundEnvelopContent;


        /// <summary>
        /// Keyed by puzzle type, so each type has at most one header; this stays null until Init
        /// runs.
        /// </summary>
        Dictionary<SharedPuzzleType, PuzzleSharePlaylistTableHeaderCell> Headers { get; set; }
        PuzzleSharePlaylistTableFindCell FindCell { get; set; }
        /// <summary>
        /// The find cell copies this delegate value when it is created, so only handlers attached
        /// before CreateFindEntry first builds the cell receive its clicks.
        /// </summary>
        internal System.EventHandler FindPuzzleButtonPressed;
        internal Transform ScrollViewTransform { get { return _scrollView.transform; } }
        internal UIScrollView ScrollView { get { return _scrollView; } }


        internal void Init()
        {
            // Cleared so that the next CreateFindEntry builds a new cell instead of reusing an old
            // one.
            FindCell = null;
            Headers = new Dictionary<SharedPuzzleType, PuzzleSharePlaylistTableHeaderCell>();
            BaseDepth = UISettings.BaseDepths.PuzzleShareMenuDepths.PuzzleSharePlaylistDepth;
        }

        /// <summary>
        /// A second call for a type that already has a header returns early, so callers can call
        /// this on every list update.
        /// </summary>
        internal void CreateTableHeader(SharedPuzzleType headerType)
        {
            if (Headers.ContainsKey(headerType))
            {
                return;
            }

            var headerCell = Instantiate(_headerCellPrefab);

            // Any other type still gets an instance, but with no parent and no text set, and it is
            // still stored under its key.
            switch (headerType)
            {
                case SharedPuzzleType.PendingPuzzle:
                    headerCell.gameObject.InitTransform(PendingPuzzlesTable.transform);
                    headerCell.HeaderText = "Pending Puzzles";
                    break;

                case SharedPuzzleType.MyPuzzle:
                    headerCell.gameObject.InitTransform(MyPuzzlesTable.transform);
                    headerCell.HeaderText = "My Puzzles";
                    break;
            }

            // Stretches the header to the scroll view's width.
            headerCell.GridTransform = ScrollViewTransform;
            Headers[headerType] = headerCell;
        }

        /// <summary>
        /// Destroys the header's GameObject and drops its key, so a later CreateTableHeader can
        /// build it again; does nothing if that type has no header.
        /// </summary>
        internal void RemoveTableHeader(SharedPuzzleType headerType)
        {
            PuzzleSharePlaylistTableHeaderCell header;
            if (Headers.TryGetValue(headerType, out header))
            {
                Destroy(header.gameObject);
                Headers.Remove(headerType);
            }
        }

        internal void RepositionTables()
        {
            PendingPuzzlesTable.Reposition();
            MyPuzzlesTable.Reposition();
            MasterTable.Reposition();

            // The background is refit only after the wait that CoEx.WaitAndCallback makes for 1,
            // so it measures the repositioned content; the refit is skipped when no envelope is
            // assigned.
            CoEx.WaitAndCallback(this, 1, () =>
            {
                if (_tableBackgroundEnvelopContent != null)
                {
                    _tableBackgroundEnvelopContent.Execute();
                }
            });
        }

        /// <summary>
        /// Builds the find cell only once, inside the pending table, but on every call moves it to
        /// the last sibling so it stays below rows added since the last call.
        /// </summary>
        public void CreateFindEntry()
        {
            if (FindCell == null)
            {
                FindCell = Instantiate(_findCellPrefab);
                FindCell.Init(PendingPuzzlesTable.transform, "FIND A PUZZLE", "Enter a Puzzle Code to play a custom game", "ENTER CODE");
                FindCell.FindEntryButtonPressed += FindPuzzleButtonPressed;
                FindCell.GridTransform = ScrollViewTransform;
            }

            FindCell.transform.SetAsLastSibling();
        }

        /// <summary>
        /// The hardware back button is ignored while this view is shown.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
    }
}
