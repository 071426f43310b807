/*
 * A header row with one write-only label; its GridTransform setter stretches the row to the given
 * transform's width and needs GridCellStretch and UIWidget components on the same object.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;


namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleSharePlaylistTableHeaderCell : MonoBehaviour
    {
        [SerializeField]
        UILabel _headerLabel;

        internal string HeaderText { set { _headerLabel.SafeSetText(value); } }

        internal Transform GridTransform
        {
            set
            {
                GetComponent<GridCellStretch>().StretchToWidth(value);
                GetComponent<UIWidget>().HideNowAndUnhideAtEndOfFrame();
            }
        }
    }
}
