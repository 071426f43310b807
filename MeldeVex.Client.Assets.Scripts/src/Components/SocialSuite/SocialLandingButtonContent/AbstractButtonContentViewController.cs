/*
 * Button content passes badge counts to its button through one event. A subclass supplies the
 * current count through NotificationBadgeValue and calls RequestNotificationBadgeUpdate to raise
 * NotificationBadgeUpdateRequested with a new value and an animation flag.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent
{
    using System;

    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    /// <summary>
    /// Content drawn inside a social landing button. The button shows NotificationBadgeValue when
    /// it is built; later changes reach it through RequestNotificationBadgeUpdate.
    /// </summary>
    public abstract class AbstractButtonContentViewController : ViewController
    {
        public event EventHandler<NotificationBadgeUpdateRequestEventArgs> NotificationBadgeUpdateRequested;

        /// <summary>
        /// Subclasses may compute this on each read, as the chat content does by asking the chat
        /// service.
        /// </summary>
        public abstract int NotificationBadgeValue { get; }

        protected void RequestNotificationBadgeUpdate(int value, bool animated)
        {
            NotificationBadgeUpdateRequested.InvokeIfNotNull(this, new NotificationBadgeUpdateRequestEventArgs(value, animated));
        }
    }

    /// <summary>
    /// Carries one badge update, and both values are fixed at construction because the setters are
    /// private.
    /// </summary>
    public class NotificationBadgeUpdateRequestEventArgs : EventArgs
    {
        public NotificationBadgeUpdateRequestEventArgs(int value, bool animated)
        {
            Value = value;
            Animated = animated;
        }

        public int Value { get; private set; }

        public bool Animated { get; private set; }
    }
}
