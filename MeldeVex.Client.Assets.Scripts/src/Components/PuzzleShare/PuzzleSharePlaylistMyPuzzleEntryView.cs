/*
 * A playlist row for a puzzle the player made, adding a label for its code and a copy-code button
 * to the base row.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare {
    public class PuzzleSharePlaylistMyPuzzleEntryView : PuzzleSharePlaylistEntryView {

        #region Unity Editor
        [SerializeField] private UILabel _puzzleCode;
        [SerializeField] private UIButton _copyCodeButton;
        #endregion

        #region Properties
        internal string PuzzleCode { set { _puzzleCode.SafeSetText(value); } }
        #endregion
    }
}
