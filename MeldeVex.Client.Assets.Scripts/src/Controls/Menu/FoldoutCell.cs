/*
 * Shows or hides a target grid and table from a button, swapping a collapsed and an expanded
 * widget to match. Awake wires the button and applies the serialized state. The FoldedOut setter
 * ignores unchanged values. Each applied state is announced through FoldOutChanged with the new
 * value.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using System;
    using UnityEngine;

    /// <summary>
    /// Carries the state just applied, for FoldOutChanged listeners.
    /// </summary>
    public class FoldoutEventArgs : EventArgs
    {
        public FoldoutEventArgs(bool foldedOut)
        {
            this.FoldedOut = foldedOut;
        }

        public bool FoldedOut { get; set; }
    }
    public class FoldoutCell : MonoBehaviour
    {
        [SerializeField]
        private UIGrid _targetGrid;

        [SerializeField]
        private UITable _targetTable;
        
		[SerializeField]
		protected UIButton _button;
        [SerializeField]
        UIWidget _collapsedWidget;
        [SerializeField]
        UIWidget _expandedWidget;
        [SerializeField]
        private bool _foldedOut;
        
        /// <summary>
        /// Applying the serialized state here also raises FoldOutChanged once with the initial
        /// value.
        /// </summary>
        protected virtual void Awake()
        {
            this._button.RegisterOnClickDelegate(ToggleButtonPressed);
            this.UpdateFoldoutState();
        }

        #region Event Members

        public event EventHandler<FoldoutEventArgs> FoldOutChanged;

        #endregion

        public UIGrid TargetGrid
        {
            get { return this._targetGrid; }
            set { this._targetGrid = value; }
        }

        public UITable TargetTable
        {
            get { return this._targetTable; }
            set { this._targetTable = value; }
        }

        public bool FoldedOut
        {
            get
            {
                return this._foldedOut;
            }

            set
            {
                if (this._foldedOut != value)
                {
                    this._foldedOut = value;
                    this.UpdateFoldoutState();
                }
            }
        }


        /// <summary>
        /// Can be called directly to reapply the current state, and it raises FoldOutChanged even
        /// when nothing changed.
        /// </summary>
        internal void UpdateFoldoutState()
        {
            this._targetGrid.SafeSetActive(this.FoldedOut);
            this._targetTable.SafeSetActive(this.FoldedOut);

            this.UpdateFoldedOutSprite();

            this.FoldOutChanged.InvokeIfNotNull(this, new FoldoutEventArgs(this.FoldedOut));
        }

        private void ToggleButtonPressed()
        {
            this.FoldedOut = !this.FoldedOut;
        }

        private void UpdateFoldedOutSprite()
        {
            this._collapsedWidget.gameObject.SetActive(!this.FoldedOut);
            this._expandedWidget.gameObject.SetActive(this.FoldedOut);
        }
    }
}
