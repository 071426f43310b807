/*
 * Delegate types for chat actions; only sending a message carries data, which is the text and a
 * guid string.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Messaging {
  public delegate void LoadMoreMessagesHandler();
  public delegate void SendMessageHandler(string message, string guid);
  public delegate void BlockUserHandler();
  public delegate void ClearMessagesHandler();
  public delegate void EndChatHandler();
}
