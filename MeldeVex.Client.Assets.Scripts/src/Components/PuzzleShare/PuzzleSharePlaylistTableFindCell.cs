/*
 * Provides a playlist cell with a header, a description and a button, and raises
 * FindEntryButtonPressed when that button is clicked. Init wires up the click, parents the cell
 * and fills its three labels, so it has to be called before the cell is used. The GridTransform
 * setter then fits the cell to the width of the transform it is given.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;


namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleSharePlaylistTableFindCell : MonoBehaviour
    {
        [SerializeField]
        UILabel _headerLabel;

        [SerializeField]
        UILabel _descriptionLabel;

        [SerializeField]
        UIButton _findButton;

        [SerializeField]
        UILabel _buttonLabel;


        internal event EventHandler FindEntryButtonPressed;

        internal string HeaderText { set { _headerLabel.SafeSetText(value); } }
        internal string DescriptionText { set { _descriptionLabel.SafeSetText(value); } }
        internal string ButtonName { set { _buttonLabel.SafeSetText(value); } }

        public void Init(Transform parent, string headerLabel, string descriptionText, string buttonLabel)
        {
            // The click handler is registered on every Init call, so Init is meant to run once per
            // cell.
            _findButton.RegisterOnClickDelegate(OnButtonPressed);

            gameObject.InitTransform(parent);  
            HeaderText = headerLabel;
            DescriptionText = descriptionText;
            ButtonName = buttonLabel;
        }

        void OnButtonPressed()
        {
            FindEntryButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Needs GridCellStretch and UIWidget components on this same GameObject; GetComponent
        /// returns null when one of them is missing.
        /// </summary>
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
