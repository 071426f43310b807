/*
 * Base view for the profile sections: it wraps an accordion foldout cell that holds the section's
 * children, and an optional action button under them. Controllers add and clear content through
 * it. SetExpanded shows the button only when it is flagged and the section is expanded. A button
 * press is forwarded as ActionButtonPressed, which the controller base subscribes to while the
 * view is visible.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public abstract class ProfileSectionContentViewBase : View
  {
    [SerializeField]
    protected AccordionFoldoutCell _foldoutCell;

    [SerializeField]
    private UIButton _actionButton;

    [SerializeField]
    private int _buttonOffset;

    protected ProfileSectionContentViewBase()
    {
    }

    internal event EventHandler ActionButtonPressed;

    internal bool ShouldDisplayActionButton { get; set; }

    internal int ChildCount
    {
      get { return _foldoutCell.ChildCount; }
    }

    internal int MaxItemsVisible
    {
      get { return _foldoutCell.MaxCollapsedItemsVisible; }
    }

    internal void AddContent(GameObject obj)
    {
      _foldoutCell.AddChild(obj.transform);
    }

    internal void AddContent(ViewController viewController)
    {
      _foldoutCell.AddChild(viewController.transform);
    }

    internal virtual void ClearContent()
    {
      _foldoutCell.RemoveChildren();
    }

    internal virtual void SetExpanded(bool expanded)
    {
      _foldoutCell.FoldedOut = expanded;
      // The button shows only when both ShouldDisplayActionButton and expanded are true.
      _actionButton.SafeSetActive(ShouldDisplayActionButton && expanded);
    }

    internal void UpdateFoldoutState()
    {
      _foldoutCell.UpdateFoldoutState();
    }

    internal void Reposition()
    {
      _foldoutCell.Reposition();
    }

    internal void Init()
    {
      // Init must run before presses reach ActionButtonPressed.
      _actionButton.RegisterOnClickDelegateIfButtonNotNull(OnActionButtonPressed);
    }

    /// <summary>
    /// Places the button under the last row of children, using the child count, the column count
    /// and the child height.
    /// </summary>
    internal void AdjustButtonPosition()
    {
      if (_actionButton != null)
      {
        var childCount = _foldoutCell.ChildCount;
        // The cast to float stops integer division, so a partial last row still counts: 7 children
        // in 3 columns gives 3 rows.
        var rows = Math.Ceiling((float)childCount / _foldoutCell.NumberColumns);
        var childHeight = _foldoutCell.GetChildHeight();
        // With 3 rows, a child height of 100 and an offset of 20, the button sits at y = -320.
        var yPos = -(float)rows * childHeight - _buttonOffset;
        _actionButton.transform.SetLocalY(yPos); 
      }
    }

    private void OnActionButtonPressed()
    {
      ActionButtonPressed.InvokeIfNotNull(this);
    }
  }
}
