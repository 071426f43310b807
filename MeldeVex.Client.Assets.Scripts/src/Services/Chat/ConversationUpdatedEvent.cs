using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Chat
{
    /// <summary>
    /// Raised when the conversation list or an unread count changed; handlers read the counts
    /// again from ChatService.
    /// </summary>
    public class ConversationUpdatedEvent : IDomainEvent
    {
    }
}
