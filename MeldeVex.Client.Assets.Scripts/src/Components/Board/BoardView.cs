/*
 * Builds and drives a letter-puzzle board: an answer string is laid out by LetterBoardFormatter
 * into fixed-width rows, and each row slot becomes a white letter tile, a tile that shows a
 * non-letter character, or a green filler tile. All of these tiles sit under one parent object.
 * Init must run first so that the tile lists and dictionaries exist. After that, LoadPuzzle
 * rebuilds every tile, PlayTileIntros turns the tiles white, and the reveal methods uncover
 * letters either at once or as timed combos (blue tile, then letter, sound, and a
 * LetterInComboRevealed event). White tiles are addressed by their index in WhiteBoardTileList, an
 * order shared by the press and drag callbacks, the index-to-letter dictionary, hover tracking and
 * HintTileSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.BoardEffects;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Fader;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Services;
using TorneVik.Common;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    public class BoardView : View
    {
        /// <summary>
        /// Spacing between tile centres in the tile parent's local units; the x step per column and
        /// the y step per row.
        /// </summary>
        private const float TILE_WIDTH = 1.712f;
        private const float TILE_HEIGHT = 2.2658f;
        private const float LETTER_COMBO_DELAY_PLAYER = 0.7f;                 //Delay between each blue tile and a white letter reveal
        private const float BLUE_TILE_COMBO_DELAY = 0.7f;                     //Delay for tile to remain blue before adding letter
        private const float BLUE_TILE_WAIT_DELAY = 0.25f;                     //Delay for first on tile turning blue
        private const float LETTER_COMBO_DELAY_PLAYER_BONUSROUND = 0.2f;      //Faster delay between each blue tile and white letter in bonus round
        private const string SingleSpace = " ";
        private const string DoubleSpace = "  ";

        internal event EventHandler<LetterInComboRevealedArgs> LetterInComboRevealed;
        internal event EventHandler<BoardTileTappedArgs> HintTileSelected;

        internal List<BoardTile> WhiteBoardTileList { get; private set; }
        internal List<BoardTile> NonCharacterBoardTiles { get; private set; }
        internal List<GreenBoardTile> GreenBoardTiles { get; private set; }

        private List<BoardTile> BoardTiles { get; set; }

        /// <summary>
        /// Pause between consecutive tiles in the intro; for example, 20 tiles take 20 × 0.05 = 1
        /// second before onComplete runs.
        /// </summary>
        [SerializeField]
        private float _tileRevealDelay = 0.05f;

        [SerializeField]
        private CursorTile _cursor;

        [SerializeField]
        private BoardEffectsView _boardEffectsController;

        [SerializeField]
        private BoardTile _boardTilePrefab;

        [SerializeField]
        private GreenBoardTile _greenBoardTilePrefab;

        [SerializeField]
        private GenericColorFader _greenTileColorFader;

        /// <summary>
        /// Tile counts per row, taken from the formatter so the board and the layout it produces
        /// agree on row widths.
        /// </summary>
        private static int[] TILES_PER_ROW { get { return LetterBoardFormatter.TilesPerRow; } }
        /// <summary>
        /// Evaluated once when the type is initialised, so the row count is fixed for the program's
        /// lifetime.
        /// </summary>
        private static readonly int ROWS = TILES_PER_ROW.Length;

        private Transform _tileParent;

        /// <summary>
        /// Maps each letter to every white tile that carries it, so that revealing a letter
        /// uncovers all of its occurrences at once.
        /// </summary>
        private Dictionary<Letter, List<BoardTile>> _whiteBoardTileDict;
        /// <summary>
        /// Maps an index in WhiteBoardTileList to that tile's letter; filled in the same order as
        /// the list, so the two stay aligned.
        /// </summary>
        private Dictionary<int, Letter> _whiteBoardTileLetterDict;

        internal int RightmostAnswerTile { get; set; }

        private int? _hoveredTileIndex;
        /// <summary>
        /// Setting a new value first stores the old one in LastHoveredTileIndex. It then refreshes
        /// both tiles, so the old one loses its hover look and the new one gains it. Setting the
        /// same value does nothing.
        /// </summary>
        private int? HoveredTileIndex
        {
            get
            {
                return _hoveredTileIndex;
            }
            set
            {
                if (value == HoveredTileIndex)
                {
                    return;
                }
                LastHoveredTileIndex = _hoveredTileIndex;
                _hoveredTileIndex = value;

                UpdateTileHoverState(LastHoveredTileIndex);
                UpdateTileHoverState(value);
            }
        }
        /// <summary>
        /// Cleared at the end of every frame in LateUpdate, so it only remembers a hover that ended
        /// during the current frame.
        /// </summary>
        private int? LastHoveredTileIndex { get; set; }
        private bool TileSelectionAllowed { get; set; }

        /// <summary>
        /// Forwards the material to the board effects view; this view keeps no copy.
        /// </summary>
        internal Material RimLightsMaterial
        {
            set { _boardEffectsController.RimLightsMaterial = value; }
        }

        #region Public Methods

        /// <summary>
        /// Creates the empty collections on first use, or destroys existing tiles, and then blocks
        /// tile selection until SetupTileSelection is called.
        /// </summary>
        public void Init()
        {
            ClearBoardTiles();
            TileSelectionAllowed = false;
        }

        /// <summary>
        /// Returns false and leaves the current board untouched when the answer cannot be
        /// formatted.
        /// </summary>
        internal bool LoadPuzzle(string puzzleAnswer, bool startTilesVisible = true, bool composingMode = false)
        {
            return CreateBoardTiles(puzzleAnswer, startTilesVisible, composingMode);
        }

        /// <summary>
        /// Reuses the existing tiles instead of creating new ones; see UpdateBoardTiles.
        /// </summary>
        internal LetterBoardFormatter.Result<LetterBoardLayoutDescriptor> UpdatePuzzle(string puzzleAnswer)
        {
            return UpdateBoardTiles(puzzleAnswer);
        }
        
        /// <summary>
        /// Green tiles are not included. The white and non-character tiles are ordered column by
        /// column, left to right and top to bottom, before being turned white one after another.
        /// </summary>
        internal void PlayTileIntros(Action onComplete = null)
        {
            List<BoardTile> combinedList = Enumerable.ToList(WhiteBoardTileList);
            combinedList.AddRange(NonCharacterBoardTiles);
            combinedList.Sort(SortByColumns);

            StartCoroutine(Co_ChangeTilesToWhite(combinedList, onComplete));
        }

        /// <summary>
        /// Only the local y changes; x and z keep their values.
        /// </summary>
        internal void AdjustVerticalPosition(float y)
        {
            transform.SetLocalY(y);
        }

        /// <summary>
        /// whiteTileIndex must be valid for both WhiteBoardTileList and the index-to-letter
        /// dictionary. For a combo, the tile turns blue and plays the correct-letter sound, then
        /// shows its letter animated after LETTER_COMBO_DELAY_PLAYER (0.7 s). Otherwise the letter
        /// is set without animation and onComplete runs at once.
        /// </summary>
        internal void RevealSingleBoardTile(int whiteTileIndex, bool isComboReveal, float comboStartDelay, Action onComplete = null)
        {
			BoardTile tile = WhiteBoardTileList[whiteTileIndex];
			Letter letter = _whiteBoardTileLetterDict[whiteTileIndex];
			float revealDelay = LETTER_COMBO_DELAY_PLAYER;
            
            if (isComboReveal)
            {
                tile.IsBlue = true;
                PlayTileTurnedBlueEffects();

                //Delays each letter tile by the amount of the global letter combo delay
                this.WaitAndCallback(revealDelay, () =>
                {
                    RevealTileLetter(tile, letter, true, onComplete);
                });
            }
            else
            {
                RevealTileLetter(tile, letter, false, onComplete);
			}
        }

        //Plays a combo on board tiles whose letters are in the same row as the letter to display
        internal SkippableCoroutine RevealBoardTileForLetter(Letter letter, bool isComboReveal, float comboStartDelay = 0, Action onComplete = null)
        {
            // Returns the handle of the started coroutine so the caller can wait on it.
            return SkippableCoroutineHelper.StartSkippableCoroutine(this,
                Co_RevealBoardTilesForLetter(letter, isComboReveal, comboStartDelay, onComplete));
        }

        /// <summary>
        /// If the letter is on the board, all its tiles are revealed and onComplete runs
        /// afterwards. If the letter is absent in a combo, only comboStartDelay is waited before
        /// onComplete. If the letter is absent outside a combo, the coroutine ends without calling
        /// onComplete.
        /// </summary>
        private IEnumerator Co_RevealBoardTilesForLetter(Letter letter, bool isComboReveal, float comboStartDelay = 0, Action onComplete = null)
        {
            List<BoardTile> boardTiles;
            if (_whiteBoardTileDict.TryGetValue(letter, out boardTiles))
            {
                yield return RevealBoardTiles(boardTiles, letter, isComboReveal, comboStartDelay);

                onComplete.SafeCall();
            }
            else if (isComboReveal)
            {
                yield return new WaitForSeconds(comboStartDelay);

                onComplete.SafeCall();
            }
        }

        //Reveals board tiles, turning them blue with a delay first if it a combo
        internal SkippableCoroutine RevealBoardTiles(List<BoardTile> boardTiles, Letter letter, bool isComboReveal, float comboStartDelay = 0)
        {
            return SkippableCoroutineHelper.StartSkippableCoroutine(this,
                Co_RevealBoardTiles(boardTiles, letter, isComboReveal, comboStartDelay));
        }

        /// <summary>
        /// In a combo, the list is sorted in place with BoardTile's own ordering. When called from
        /// Co_RevealBoardTilesForLetter, this reorders the list stored in the letter dictionary
        /// itself. Outside a combo, every tile is revealed at once with no animation or delay.
        /// </summary>
        private IEnumerator Co_RevealBoardTiles(List<BoardTile> boardTiles, Letter letter, bool isComboReveal, float comboStartDelay = 0)
        {
            if (isComboReveal)
            {
                boardTiles.Sort();

                yield return new WaitForSeconds(comboStartDelay);

                //Selects each letter tile from above bt in row
                yield return SkippableCoroutineHelper.StartSkippableCoroutine(this,
                    Co_RevealLetterList(boardTiles, letter, LETTER_COMBO_DELAY_PLAYER));
            }
            else
            {
                // These reveals are not animated, so no sound is played and LetterInComboRevealed
                // is not raised.
                foreach (BoardTile bt in boardTiles)
                {
                    RevealTileLetter(bt, letter, false);
                }
            }
        }

        //Goes through all the letters given and plays a letter combo for each at the same time.
        //Plays each letter in list left to right
        internal SkippableCoroutine RevealBoardTilesLeftToRight(List<Letter> letters, Action onComplete)
        {
            // Unlike RevealBoardTiles, the tiles of all the given letters are merged and revealed
            // one by one in screen order, not letter by letter.
            return SkippableCoroutineHelper.StartSkippableCoroutine(this,
                Co_RevealLetterListLeftToRight(letters, onComplete));
        }

        //Reveals a single letter tile
        internal void RevealSingleBoardTileForLetter(Letter letter, int letterIndex)
        {
            // Out-of-range indices and tiles that are already visible are ignored, so calling this
            // twice has no further effect.
            if (letterIndex >= 0
                && letterIndex < WhiteBoardTileList.Count
                && !WhiteBoardTileList[letterIndex].IsLetterVisible)
            {
                RevealTileLetter(WhiteBoardTileList[letterIndex], letter);
            }
        }

        //Puts letter on invisible tile without revealing it.
        internal void AssignLetterToBoardTile(Letter letter, int index)
        {
            // Marks the tile's letter visible and sets the letter directly, with no animation,
            // sound or event. An index at or past the list's end is ignored.
            if (index < WhiteBoardTileList.Count)
            {
                WhiteBoardTileList[index].IsLetterVisible = true;
                WhiteBoardTileList[index].Letter = letter;
            }
        }

        //Shows or hides a particular board tile
        internal void ShowBoardTile(int index, bool show)
        {
            if (index < WhiteBoardTileList.Count)
            {
                WhiteBoardTileList[index].IsLetterVisible = show;
            }
        }

        /// <summary>
        /// A null or out-of-range index hides the cursor instead of throwing.
        /// </summary>
        internal void SetCursorTile(int? index)
        {
            if (index != null
                && index >= 0
                && index < WhiteBoardTileList.Count)
            {
                BoardTile bt = WhiteBoardTileList[(int)index];
                _cursor.BlinkAtTile(bt);
            }
            else
            {
                HideCursorTile();
            }
        }

        internal void SetCursorTileAtTheEnd()
        {
            // Searches all tiles from the end for one whose text is a single space; if there is
            // none, the cursor is hidden.
            BoardTile bt = BoardTiles.FindLast(bot => bot.Text == SingleSpace);
            if (bt != null)
            {
                _cursor.BlinkAtTile(bt);
            }
            else
            {
                HideCursorTile();
            }
        }

        internal void HideCursorTile()
        {
            _cursor.Hide();
        }

        //Adjusts the particle emitter to turn the ambient particles to another state passed on the board view
        internal void SetBoardEffectState(string state)
        {
            _boardEffectsController.ApplyBoardEffectState(state);
        }

        /// <summary>
        /// On the first call, this only creates the empty dictionaries and lists. On later calls,
        /// it destroys the tiles' GameObjects and empties the same collections, which keeps the
        /// list instances returned by the properties.
        /// </summary>
        internal void ClearBoardTiles()
        {
            //Remove references to old tiles
            if (_whiteBoardTileDict != null && _whiteBoardTileDict.Count > 0)
            {
                foreach (var group in _whiteBoardTileDict.Values)
                {
                    foreach (BoardTile bt in group)
                    {
                        Destroy(bt.gameObject);
                    }
                }
                _whiteBoardTileDict.Clear();
            }
            else
            {
                _whiteBoardTileDict = new Dictionary<Letter, List<BoardTile>>();
            }

            if (_whiteBoardTileLetterDict == null)
            {
                _whiteBoardTileLetterDict = new Dictionary<int, Letter>();
            }
            else
            {
                _whiteBoardTileLetterDict.Clear();
            }

            // Each list is passed back in, so a null list becomes a new empty list and an existing
            // one is emptied in place.
            WhiteBoardTileList = ClearAndInitGameObjectList(WhiteBoardTileList);
            NonCharacterBoardTiles = ClearAndInitGameObjectList(NonCharacterBoardTiles);
            GreenBoardTiles = ClearAndInitGameObjectList(GreenBoardTiles);
            BoardTiles = ClearAndInitGameObjectList(BoardTiles);
        }

        //Loops through all the letters in the puzzle and reveals them.
        internal void RevealAllTiles(IEnumerable<Letter> easyLetters = null, bool composingMode = false)
        {
            if (composingMode)
            {
                foreach (var bt in BoardTiles)
                {
                    bt.IsEasyLetter = easyLetters != null && easyLetters.Contains(bt.Letter);
                }
                return;
            }

            foreach (var group in _whiteBoardTileDict)
            {
                foreach (BoardTile bt in group.Value)
                {
                    bt.Letter = group.Key;
                    bt.IsLetterVisible = true;
                    bt.IsEasyLetter = easyLetters != null && easyLetters.Contains(bt.Letter);
                }
            }
        }

        internal void PlayTileSelectedEffect(int tileIndex)
        {
            var boardTile = WhiteBoardTileList[tileIndex];
            boardTile.PlaySelectedEffect();
        }

        //Pass board tile index and true to set board tile to blue
        internal void SetTileBlue(int tileIndex, bool isBlue)
        {
            // Throws for an index outside WhiteBoardTileList.
            var boardTile = WhiteBoardTileList[tileIndex];
            boardTile.IsBlue = isBlue;
        }

        /// <summary>
        /// When selection is allowed, hidden white tiles become Touchable and visible ones Blocked.
        /// Non-character tiles are made visible when created, so they end up Blocked. When
        /// selection is not allowed, every tile gets None. The hover is then cleared and the green
        /// tiles' fader is aimed at gray or back.
        /// </summary>
        internal void SetupTileSelection(bool allowed = true)
        {
            TileSelectionAllowed = allowed;

            foreach (var boardTile in WhiteBoardTileList)
            {
                UpdateTileSelectionAllowed(boardTile);
            }

            foreach (var boardTile in NonCharacterBoardTiles)
            {
                UpdateTileSelectionAllowed(boardTile);
            }

            HoveredTileIndex = null;

            SetAllGreenBoardTilesGray(allowed);
        }

        /// <summary>
        /// Method is used when we have to choose white board tile, for example, when a player solves a puzzle with hint usage. 
        /// In that case we are trying to find first hintable board tile and center camera on it.
        /// </summary>
        /// <returns> WhiteBoardTileList item Transfrom position </returns>
        internal Vector3 SetupHintTutorialTileSelection()
        {
            // Only the first white tile in list order whose letter is hidden becomes Touchable;
            // every other tile is Blocked. For example, with tiles visible, hidden, hidden, only
            // index 1 can be touched, and its world position is returned.
            TileSelectionAllowed = true;

            BoardTile hintableBoardTile = null;

            foreach (var boardTile in WhiteBoardTileList)
            {
                // Check if tile is hintable and store it if it is the first one.
                var validTile = boardTile.IsLetterVisible || hintableBoardTile != null;
                var interactionState = validTile ? BoardTile.InteractionState.Blocked : BoardTile.InteractionState.Touchable;
                if (interactionState == BoardTile.InteractionState.Touchable)
                {
                    hintableBoardTile = boardTile;
                }

                // Update tile interaction state
                boardTile.TouchInteractionState = interactionState;
            }

            foreach (var boardTile in NonCharacterBoardTiles)
            {
                boardTile.TouchInteractionState = BoardTile.InteractionState.Blocked;
            }

            HoveredTileIndex = null;

            // Make all green board tiles appear as white/blank tiles
            SetAllGreenBoardTilesGray(true);

            // Last assert if there is not hintable board tile. 
            // In this case we cant do camera transformation (center on it) and this situation should never happen.
            // We always should have one hintable tile which is our last board tile.
            WoFDebug.Assert(hintableBoardTile != null, "There must be at least one valid tile in the puzzle.");

            return hintableBoardTile.transform.position;
        }

        /// <summary>
        /// The fader callback is wired once here so that later changes to TargetBool reach the
        /// green tiles.
        /// </summary>
        protected override void OnAwake()
        {
            ConfigureGreenTileFader();
        }

        /// <summary>
        /// Runs after all input callbacks in the frame, so a release that arrives in the same frame
        /// as a hover ending can still find the tile; see OnTilePressed.
        /// </summary>
        private void LateUpdate()
        {
            LastHoveredTileIndex = null;
        }

        #endregion

        #region Coroutines

        //Called to change tiles from green to white one at a time, column by column from left to right and top to bottom
        private IEnumerator Co_ChangeTilesToWhite(List<BoardTile> tiles, Action onComplete = null)
        {
            // Tiles turn white in list order, one every _tileRevealDelay seconds.
            for (var i = 0; i < tiles.Count; i++)
            {
                tiles[i].IsTileWhite = true;
                yield return new WaitForSeconds(_tileRevealDelay);
            }

            onComplete.SafeCall();
        }

        /// <summary>
        /// Sorts by x ascending. When two tiles share an x, the higher y comes first. Rows are
        /// placed at decreasing y, so within a column the order runs from the top row down.
        /// Mathf.Approximately tolerates float error in positions computed from tile widths.
        /// </summary>
        private int SortByColumns(MonoBehaviour a, MonoBehaviour b)
        {
            if (Mathf.Approximately(a.transform.position.x, b.transform.position.x))
            {
                return b.transform.position.y.CompareTo(a.transform.position.y);
            }
            else
            {
                return a.transform.position.x.CompareTo(b.transform.position.x);
            }
        }

        /// <summary>
        /// With selection disabled the state is None, whatever the tile shows.
        /// </summary>
        private void UpdateTileSelectionAllowed(BoardTile boardTile)
        {
            var interactionState = BoardTile.InteractionState.None;
            if (TileSelectionAllowed)
            {
                interactionState = boardTile.IsLetterVisible ? BoardTile.InteractionState.Blocked : BoardTile.InteractionState.Touchable;
            }
            boardTile.TouchInteractionState = interactionState;
        }

        /// <summary>
        /// Sorts by x ascending. Ties need an exactly equal x and are ordered by ascending y, which
        /// is the opposite tie order to SortByColumns.
        /// </summary>
        private int SortLeftToRight(MonoBehaviour a, MonoBehaviour b)
        {
            if (a.transform.position.x.Equals(b.transform.position.x))
            {
                return a.transform.position.y.CompareTo(b.transform.position.y);
            }
            else
            {
                return a.transform.position.x.CompareTo(b.transform.position.x);
            }
        }

        private IEnumerator Co_RevealLetterListLeftToRight(List<Letter> letters, Action onComplete)
        {
            List<BoardTile> allBts = new List<BoardTile>();
            // Each tile is stamped with its letter before sorting, because once the tiles are
            // mixed in screen order the letter has to be read back from the tile itself.
            for (int i = 0; i < letters.Count; i++)
            {
                List<BoardTile> bts;
                if (_whiteBoardTileDict.TryGetValue(letters[i], out bts))
                {
                    for (int b = 0; b < bts.Count; b++)
                        bts[b].Letter = letters[i];
                    allBts.AddRange(bts);
                }
            }

            allBts.Sort(SortLeftToRight);

            //Starts the combo for each tile in turn
            for (int i = 0; i < allBts.Count; i++)
            {
                yield return SkippableCoroutineHelper.StartSkippableCoroutine(this, Co_RevealLetterList(new List<BoardTile>{allBts[i]}, allBts[i].Letter,
                    LETTER_COMBO_DELAY_PLAYER_BONUSROUND));
            }

            // A final LETTER_COMBO_DELAY_PLAYER (0.7 s) pause follows the last tile before
            // onComplete.
            yield return new WaitForSeconds(LETTER_COMBO_DELAY_PLAYER);

            onComplete.Invoke();
        }

        /// <summary>
        /// Blueing and revealing run in parallel. The tiles turn blue at once and stay blue for
        /// BLUE_TILE_COMBO_DELAY, while the letters start appearing after BLUE_TILE_WAIT_DELAY.
        /// </summary>
        private IEnumerator Co_RevealLetterList(List<BoardTile> bts, Letter letter, float delay)
        {
            yield return SkippableCoroutineHelper.StartParallelSkippableCoroutines(this, new[]
            {
                Co_SetTilesBlue(bts, BLUE_TILE_COMBO_DELAY),
                Co_RevealLettersOnBoard(bts, letter, delay),
            });
        }

        // Sets all board tiles to blue in a specified delay before removing tile colors
        private IEnumerator Co_SetTilesBlue(List<BoardTile> tiles, float delay)
        {
            foreach (var tile in tiles)
            {
                tile.IsBlue = true;
            }

            yield return new WaitForSeconds(delay);
        }

        private IEnumerator Co_RevealLettersOnBoard(List<BoardTile> bts, Letter letter, float delay)
        {
            // Timing with 3 hidden tiles and a delay of 0.7: the first letter appears at 0.25 +
            // 0.7 = 0.95 s, the second at 1.65 s and the third at 2.35 s, and the routine ends at
            // 3.05 s.
            yield return new WaitForSeconds(BLUE_TILE_WAIT_DELAY);

            for (int i = 0; i < bts.Count; i++)
            {
                BoardTile bt = bts[i];
                // Tiles that are already visible are skipped without waiting, so they add no time
                // to the combo.
                if (bt.IsLetterVisible)
                    continue;

                yield return new WaitForSeconds(delay);
                RevealTileLetter(bt, letter, true);
                
                //Notifies listener that a particular letter has been revealed (letter sound effects)
                LetterInComboRevealed.InvokeIfNotNull(this, new LetterInComboRevealedArgs(i + 1, bts.Count));
            }

            yield return new WaitForSeconds(delay);
        }

        #endregion

        #region Create Tiles

        private LetterBoardFormatter.Result<LetterBoardLayoutDescriptor> UpdateBoardTiles(string answer)
        {
            var layoutFormatter = new LetterBoardFormatter();
            // Always formats in composing mode. The result is returned whether or not it
            // succeeded, and the tiles are only touched on success.
            var formatResult = layoutFormatter.FormatPuzzle(answer, true);

            if (formatResult.Success)
            {
                int tileOffset = 0;
                // tileOffset runs across all rows, so row slots map onto BoardTiles in row-major
                // order. This lines up with every slot when the board was built in composing mode,
                // where green slots also create plain BoardTiles.
                for (var rowIndex = 0; rowIndex < ROWS; rowIndex++)
                {
                    UpdateBoardTileRow(
                        formatResult.Data.Rows[rowIndex],
                        TILES_PER_ROW[rowIndex],
                        ref tileOffset);
                }
            }

            return formatResult;
        }

        /// <summary>
        /// Uses the same slot rules as CreateBoardTileRow but recolours existing tiles. Every
        /// non-space character, letter or not, goes through SetTileWhite.
        /// </summary>
        private void UpdateBoardTileRow(LetterBoardLayoutDescriptor.Row rowData, int tilesPerRow, ref int tileIndex)
        {
            // For example, with EmptyTilePrefix 2 and Letters "AB C", lastLetterIndex is 5. Slots
            // 0 and 1 are green, 2 and 3 hold A and B, slot 4 (a space that is not last) is green,
            // slot 5 holds C, and any slots from 6 on are green.
            int lastLetterIndex = rowData.EmptyTilePrefix + rowData.Letters.Length - 1;

            for (int i = 0; i < tilesPerRow; i++)
            {
                var bt = BoardTiles[tileIndex];
                if (i < rowData.EmptyTilePrefix)
                {
                    // Leading Green Tile
                    bt.SetTileGreen();
                }
                else if (i <= lastLetterIndex)
                {
                    char c = rowData.Letters[i - rowData.EmptyTilePrefix];
                    bool isCurrentTileEmpty = c == ' ';

                    if (isCurrentTileEmpty && i != lastLetterIndex)
                    {
                        // Trailing Green Tile
                        bt.SetTileGreen();
                    }
                    else
                    {
                        bt.SetTileWhite(c);
                    }
                }
                else
                {
                    // Trailing Green Tile
                    bt.SetTileGreen();
                }

                tileIndex++;
            }
        }

        /// <summary>
        /// The format is checked before anything is cleared, so a failed load keeps the previous
        /// board on screen.
        /// </summary>
        private bool CreateBoardTiles(string answer, bool startTilesVisible, bool composingMode)
        {
            var layoutFormatter = new LetterBoardFormatter();
            var formatResult = layoutFormatter.FormatPuzzle(answer, composingMode);

            if (!formatResult.Success)
            {
                return false;
            }

            //Properly clean up tiles from previous puzzle
            ClearBoardTiles();

            //Create new parent for tiles
            CreateTileParent();

            for (var rowIndex = 0; rowIndex < ROWS; rowIndex++)
            {
                CreateBoardTileRow(
                    formatResult.Data.Rows[rowIndex],
                    -(TILES_PER_ROW[rowIndex] * TILE_WIDTH) / 2 + (TILE_WIDTH/2),
                    -(1 * rowIndex * TILE_HEIGHT),
                    TILES_PER_ROW[rowIndex],
                    startTilesVisible,
                    composingMode);
            }

            return true;
        }

        private void CreateBoardTileRow(LetterBoardLayoutDescriptor.Row rowData, float x, float y, int tilesPerRow, bool startTilesVisible, bool composingMode = false)
        {
            int lastLetterIndex = rowData.EmptyTilePrefix + rowData.Letters.Length - 1;

            for (int i = 0; i < tilesPerRow; ++i)
            {
                Vector3 localPos = new Vector3(x + (i * TILE_WIDTH), y, 0);
                if (i < rowData.EmptyTilePrefix)
                {
                    // Leading Green Tile
                    CreateGreenBoardTile(localPos, composingMode);
                }
                else if (i <= lastLetterIndex)
                {
                    char c = rowData.Letters[i - rowData.EmptyTilePrefix];
                    bool isCurrentTileEmpty = c == ' ';

                    // A space at the last letter index is not turned green; Char.IsLetter rejects
                    // it, so it becomes a non-character tile showing a space.
                    if (isCurrentTileEmpty && i != lastLetterIndex)
                    {
                        // Trailing Green Tile
                        CreateGreenBoardTile(localPos, composingMode);
                    }
                    else if (!Char.IsLetter(c))
                    {
                        CreateAutoDisplayedWhiteBoardTile(c, localPos, startTilesVisible);
                    }
                    else
                    {
                        // Only characters that pass Char.IsLetter are cast to Letter and become
                        // hidden-letter tiles.
                        CreateWhiteBoardTile((Letter)c, localPos, startTilesVisible);
                    }
                }
                else
                {
                    // Trailing Green Tile
                    CreateGreenBoardTile(localPos, composingMode);
                }
            }
        }

        /// <summary>
        /// Adds the tile to the letter dictionary, to WhiteBoardTileList and to the index-to-letter
        /// dictionary, all under the same index.
        /// </summary>
        private BoardTile CreateWhiteBoardTile(Letter letter, Vector3 localPos, bool startAsWhite)
        {
            BoardTile bt = CreateBoardTile(localPos, startAsWhite);
            bt.Letter = letter;

            List<BoardTile> tiles;
            if (_whiteBoardTileDict.TryGetValue(letter, out tiles))
            {
                tiles.Add(bt);
            }
            else
            {
                _whiteBoardTileDict.Add(letter, new List<BoardTile>(){bt});
            }

            // The lambdas capture this index, so press and drag callbacks report the tile's
            // position in WhiteBoardTileList even after more tiles are added.
            int index = WhiteBoardTileList.Count; //grab index before we put the new one in

            bt.OnDragging = dragging => OnTileDragged(index, dragging);
            bt.OnPressed = pressed => OnTilePressed(index, pressed);

            WhiteBoardTileList.Add(bt);
            _whiteBoardTileLetterDict.Add(index, letter);

            return bt;
        }

        /// <summary>
        /// Shows its character from the start and carries Letter.None. It is not placed in the
        /// white list or the dictionaries, so it has no press or drag callbacks and no index.
        /// </summary>
        private BoardTile CreateAutoDisplayedWhiteBoardTile(char character, Vector3 localPos, bool startAsWhite)
        {
            var bt = CreateBoardTile(localPos, startAsWhite);
            bt.Letter = Letter.None;
            bt.SetBoardTileText(character.ToString());
            bt.IsLetterVisible = true;

            NonCharacterBoardTiles.Add(bt);

            return bt;
        }

        /// <summary>
        /// In composing mode, a plain BoardTile is created in place of a green tile. It starts
        /// non-white and lives in BoardTiles, not GreenBoardTiles, so the green fader never affects
        /// it.
        /// </summary>
        private void CreateGreenBoardTile(Vector3 localPos, bool composingMode = false)
        {
            if (composingMode)
            {
                CreateBoardTile(localPos, false);
                return;
            }

            var prefab = _greenBoardTilePrefab.InstantiateWithParent(_tileParent, true);
            prefab.transform.localPosition = localPos;

            GreenBoardTiles.Add(prefab);
        }

        /// <summary>
        /// Every tile created here, white, non-character or composing filler, is also added to
        /// BoardTiles.
        /// </summary>
        private BoardTile CreateBoardTile(Vector3 localPos, bool startAsWhite)
        {
            var prefab = _boardTilePrefab.InstantiateWithParent(_tileParent, true);
            prefab.transform.localPosition = localPos;
            prefab.IsTileWhite = startAsWhite;

            BoardTiles.Add(prefab);

            return prefab;
        }

        /// <summary>
        /// Destroying the old parent also removes any children still attached to it. The new parent
        /// sits at the view's origin with unit scale, so tile positions stay in the view's local
        /// space.
        /// </summary>
        private void CreateTileParent()
        {
            if (_tileParent != null)
            {
                Destroy(_tileParent.gameObject);
            }

            _tileParent = new GameObject().transform;
            _tileParent.parent = transform;
            _tileParent.localPosition = Vector3.zero;
            _tileParent.localScale = Vector3.one;
            _tileParent.name = "BoardTiles";
        }

        /// <summary>
        /// A null list yields a new list. Otherwise, each item's GameObject is destroyed and the
        /// same list instance is emptied and returned.
        /// </summary>
        private List<T> ClearAndInitGameObjectList<T>(List<T> list) where T : Component
        {
            if (list == null)
            {
                return new List<T>();
            }

            if (list.Count > 0)
            {
                foreach (var item in list)
                {
                    Destroy(item.gameObject);
                }
                list.Clear();
            }

            return list;
        }

        #endregion

        #region Board Tile Interaction

        /// <summary>
        /// Ending a drag clears the hover only if this tile is the hovered one, so a drag end from
        /// a tile that already lost the hover does not remove another tile's hover.
        /// </summary>
        private void OnTileDragged(int index, bool dragging)
        {
            if (dragging)
            {
                HoveredTileIndex = index;
            }
            else
            {
                if (HoveredTileIndex.HasValue && HoveredTileIndex.Value == index)
                {
                    HoveredTileIndex = null;
                }
            }
        }

        private void OnTilePressed(int index, bool pressed)
        {
            if (pressed)
            {
                HoveredTileIndex = index;
            }
            else
            {
                // If a drag end cleared the hover earlier in the same frame, LastHoveredTileIndex
                // still holds the tile, so the release still raises HintTileSelected. The index is
                // assumed to exist in the index-to-letter dictionary.
                int? tileIndex = HoveredTileIndex ?? LastHoveredTileIndex;
                if (tileIndex != null)
                {
                    Letter letter = _whiteBoardTileLetterDict[(int)tileIndex];
                    HintTileSelected.InvokeIfNotNull(this, new BoardTileTappedArgs(letter, (int)tileIndex));
                }
                else
                {
                    HoveredTileIndex = null;
                }
            }
        }

        /// <summary>
        /// The tile at tileIndex is shown as hovered only when it is the current hover; called for
        /// both the old and the new index, this moves the highlight.
        /// </summary>
        private void UpdateTileHoverState(int? tileIndex)
        {
            if (tileIndex == null)
            {
                return;
            }

            var boardTile = WhiteBoardTileList[(int)tileIndex];
            // Throws if tileIndex is outside WhiteBoardTileList.
            boardTile.IsHovered = HoveredTileIndex == tileIndex;
        }

        #endregion

        #region Green Tile Color Fader

        private void ConfigureGreenTileFader()
        {
            // Each fader step writes the colour to the first green tile's SharedBlockedColor. If
            // there are no green tiles, for example in composing mode, the step is ignored.
            _greenTileColorFader.SetColorChangedCallback(color =>
            {
                var firstGreenTile = GreenBoardTiles.FirstOrDefault();
                if (firstGreenTile != null)
                {
                    firstGreenTile.SharedBlockedColor = color;
                }
            });
        }

        private void SetAllGreenBoardTilesGray(bool gray)
        {
            // The fader moves toward the gray or non-gray state; the colour then arrives through
            // the callback set in ConfigureGreenTileFader.
            _greenTileColorFader.TargetBool = gray;
        }

        #endregion

        #region Reveal Board Tile

        /// <summary>
        /// The letter is set and shown first in both paths. When animated, onComplete is handed to
        /// the tile's reveal animation; otherwise it runs at once.
        /// </summary>
        private void RevealTileLetter(BoardTile tile, Letter letter, bool animated = false, Action onComplete = null)
        {
            tile.Letter = letter;
            tile.IsLetterVisible = true;

            if (animated)
            {
                tile.PlayRevealLetterAnim(onComplete);
                PlayLetterRevealedEffects();
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        #endregion

        #region Sound and Screen Effects
        private void PlayTileTurnedBlueEffects()
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.LetterCorrect);
        }

        private void PlayLetterRevealedEffects()
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.LetterReveal);
        }
        #endregion

        /// <summary>
        /// The hardware back button is ignored while this view is shown.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        /// <summary>
        /// Loads with the default options: tiles visible from the start and composing mode off.
        /// </summary>
        public void DEBUG_LoadPuzzleSimple(string puzzleAnswer)
        {
            LoadPuzzle(puzzleAnswer);
        }
    }
}
