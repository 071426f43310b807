namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent
{
    using MeldeVex.Client.Assets.Scripts.Services.Chat;

    using TorneVik.Common;

    /// <summary>
    /// Content of the chat button. Its badge is the unread message count; SocialLandingManager
    /// keeps it current as messages arrive or are read.
    /// </summary>
    public class SocialLandingButtonChatContentViewController : AbstractButtonContentViewController
    {
        public override int NotificationBadgeValue
        {
            get
            {
                return Singleton<ChatService>.Instance.GetUnreadMessageCount();
            }
        }
    }
}
