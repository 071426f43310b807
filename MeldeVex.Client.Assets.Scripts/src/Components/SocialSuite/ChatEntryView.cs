/*
 * Swipeable list row for one chat conversation. It shows a player name, the last message date and
 * an unread badge, and provides a container where the controller spawns a player profile. The main
 * button is bridged to ButtonPressed with the view as sender. Its registration hooks into the base
 * class RegisterDelegates and UnregisterDelegates, so the two stay paired. The outer vertical
 * scroll view is handed both to this row and to each TwoAxisDragScrollView in its hierarchy.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities.SwipeableEntry;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class ChatEntryView : SwipeableEntryView
    {
        [SerializeField]
        protected UIButton _button = null;
        
        [SerializeField]
        private UIWidget _playerProfileSpawnContainer = null;

        [SerializeField]
        private NotificationBadgeCell _unreadCountNotificationBadgeCell = null;

        [SerializeField]
        private UILabel _playerNameLabel = null;

        [SerializeField]
        private UILabel _lastMessageDateLabel = null;

        internal event EventHandler ButtonPressed = null;

        internal UIScrollView HorizontalScrollView { get { return _horizontalScrollView; } }
        internal UIWidget PlayerProfileSpawnContainer { get { return _playerProfileSpawnContainer; } }

        internal string PlayerName
        {
            set { _playerNameLabel.SafeSetText(value); }
        }

        internal DateTime? LastMessageDate
        {
            // A null date leaves only the arrow, so the label reads " >".
            set { _lastMessageDateLabel.SafeSetText(string.Format("{0} >", value.HasValue ? value.Value.ToShortDateTimeString() : string.Empty)); }
        }

        protected override void RegisterDelegates()
        {
            base.RegisterDelegates();

            _button.RegisterOnClickDelegate(OnButtonPressed);
        }

        protected override void UnregisterDelegates()
        {
            base.UnregisterDelegates();

            _button.UnregisterOnClickDelegate(OnButtonPressed);
        }

        internal void UpdateUnreadCount(int value, bool playAnimation = true)
        {
            // The badge is optional; without it the count is silently dropped.
            if (_unreadCountNotificationBadgeCell != null)
            {
                _unreadCountNotificationBadgeCell.SetNotificationDisplayAmount(value, playAnimation);
            }
        }

        internal void SetVerticalScrollView(UIScrollView scrollView)
        {
            VerticalScrollView = scrollView;
            // Unity's GetComponentsInChildren also returns matching components on this GameObject
            // itself, not only on its descendants.
            Array.ForEach(GetComponentsInChildren<TwoAxisDragScrollView>(), v => v.VerticalScrollView = scrollView);
        }

        internal void StretchToWidth(Transform transform)
        {
            GridCellStretch.StretchToWidth(transform);
        }

        internal void HideNowAndUnhideAtEndOfFrame()
        {
            GetComponent<UIWidget>().HideNowAndUnhideAtEndOfFrame();
        }

        private void OnButtonPressed()
        {
            ButtonPressed.InvokeIfNotNull(this);
        }
    }
}
