/*
 * One row in the category list. Init sizes the row to its parent's width, sets the label, turns on
 * the popular or special mark, and hooks the background button so a press raises CategoryChosen
 * with the row's current label text. IsSelected swaps the background colour and switches between
 * the selected and unselected objects.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    // NGUI ONLY!!
    public class PuzzleShareCategoryEntryCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _categoryNameLabel = null;
        [SerializeField]
        private UIButton _backgroundButton = null;
        [SerializeField]
        private UISprite _backgroundSprite = null;
        [SerializeField]
        private GameObject _popularMark = null;
        [SerializeField]
        private GameObject _specialMark = null;
        [SerializeField]
        private GameObject _selected = null;
        [SerializeField]
        private GameObject _unselected = null;
        [SerializeField]
        private GridCellStretch _gridCellStretch = null;
        [SerializeField]
        private Color _cellBackgroundColor;

        internal event EventHandler<CategoryChosenArgs> CategoryChosen;

        internal string Title
        {
            get
            {
                // Unity's boolean conversion is false for a missing or destroyed label, which then
                // reads as an empty string.
                return _categoryNameLabel ? _categoryNameLabel.text : string.Empty;
            }
            set
            {
                _categoryNameLabel.SafeSetText(value);
            }
        }

        internal bool IsSelected
        {
            // Selected rows take the serialized background colour and unselected rows go back to
            // white; the two state objects are always set opposite to each other.
            set
            {
                _backgroundSprite.color = value ? _cellBackgroundColor : Color.white;
                _selected.SafeSetActive(value);
                _unselected.SafeSetActive(!value);
            }
        }

        internal void Init(string title, CategoryType categoryType = CategoryType.Standard)
        {
            _gridCellStretch.StretchToWidth(transform.parent);

            Title = title;

            // Standard shows no mark; marks are only switched on here, never off.
            switch (categoryType)
            {
                case CategoryType.Popular: MarkAsPopular(); break;
                case CategoryType.Special: MarkAsSpecial(); break;
            }

            _backgroundButton.RegisterOnClickDelegate(OnCategoryEntryPressedHandler);
        }

        private void OnCategoryEntryPressedHandler()
        {
            // The argument is the label's text at the moment of the press, so a changed Title
            // changes what is reported.
            CategoryChosen.InvokeIfNotNull(this, new CategoryChosenArgs(Title));
        }

        private void MarkAsPopular()
        {
            _popularMark.SetActive(true);
        }

        private void MarkAsSpecial()
        {
            _specialMark.SetActive(true);
        }
    }
}
