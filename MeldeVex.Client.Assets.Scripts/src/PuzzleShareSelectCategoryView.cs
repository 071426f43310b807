/*
 * Shows the category-selection screen's clue cell and Next button, and exposes the container where
 * the scroll list is spawned. Init must run first: it clears the clue and registers the Next
 * click, which is then raised as NextButtonPressed with this view as the sender.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

public class PuzzleShareSelectCategoryView : View
{
    #region Init

    internal void Init()
    {
        Clue = string.Empty;

        _nextButton.RegisterOnClickDelegate(OnNextButtonPressed);
    }

    #endregion

    #region Unity Hooks

    /// <summary>
    /// The hardware back button is ignored on this screen.
    /// </summary>
    public override HardwareBackButtonSupport HardwareBackButtonResponse
    {
        get
        {
            return HardwareBackButtonSupport.Ignore;
        }
    }

    #endregion

    #region Event handlers

    void OnNextButtonPressed()
    {
        NextButtonPressed.InvokeIfNotNull(this);
    }

    #endregion

    #region  Events

    internal event EventHandler NextButtonPressed;

    #endregion

    #region  Properties

    /// <summary>
    /// Clue is write-only; each set passes the text to the clue cell.
    /// </summary>
    internal string Clue
    {
        set { _clueCell.SetClue(value); }
    }

    internal Transform ScrollViewsSpawnContainer
    {
        get { return _scrollViewsSpawnContainer; }
    }

    /// <summary>
    /// IsNextButtonEnabled is write-only and maps to the NGUI button's isEnabled.
    /// </summary>
    internal bool IsNextButtonEnabled
    {
        set { _nextButton.isEnabled = value; }
    }

    #endregion

    #region Serialized fields

    [SerializeField]
    private PuzzleShareClueCell _clueCell;
    [SerializeField]
    private Transform _scrollViewsSpawnContainer;
    [SerializeField]
    private UIButton _nextButton;

    #endregion
}
