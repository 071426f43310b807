// Stand-in for the phone's native chat screen, the chat of the game's Android activity (the Java class
// com.cymetec.WofUnityActivity): the game's MessageService opens it (startChat), fills it (messagesLoaded, the Base64 of
// a JSON payload: the recipient, whether blocked, a page of messages; messagesLoadedFailed), tells it of each message
// sent (messagesSent, the Base64 of the message's JSON) or not sent (messagesSentFailed, the guid the screen gave it) and
// closes it (closeChat). It shows the conversation and takes a person's actions (the Player's chat commands), which it
// sends the game's AndroidPluginBridge on a later frame, as UnitySendMessage delivers them: SendChatMessage ("the Base64
// of the text,,a guid"), LoadMoreMessages, ClearMessages (its list emptied first), BlockUser, and EndChat as it closes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static class NativeChat
    {
        /// <summary>A message shown: its id (0 for the game's info line, none while being sent), sender and text.</summary>
        public sealed class Line
        {
            public long? Id;
            public string Sender, Text, Guid, State;
        }

        public static bool IsOpen { get; private set; }
        public static string Recipient { get; private set; }
        public static bool IsRecipientBlocked { get; private set; }
        public static string Error { get; private set; }
        public static readonly List<Line> Lines = new List<Line>();
        private static long s_RecipientId;

        /// <summary>The activity's chat methods, answered through the Java bridge.</summary>
        internal static void Present()
        {
            const string activity = "com.cymetec.WofUnityActivity.";
            Device.JavaAnswers[activity + "startChat"] = Answer(args =>
            {
                IsOpen = true;
                Lines.Clear();
                Error = null;
            });
            Device.JavaAnswers[activity + "messagesLoaded"] = Answer(args =>
            {
                var payload = Decode(args[0]);
                s_RecipientId = (long)payload["RecipientUserId"];
                Recipient = (string)payload["RecipientName"];
                IsRecipientBlocked = (bool)payload["IsRecipientBlocked"];
                foreach (Dictionary<string, object> message in (List<object>)payload["Messages"]) Show(message);
            });
            Device.JavaAnswers[activity + "messagesLoadedFailed"] = Answer(args => Error = args[0] + " " + args[1]);
            Device.JavaAnswers[activity + "messagesSent"] = Answer(args =>
            {
                var message = Decode(args[0]);
                Lines.Remove(Lines.FirstOrDefault(l => l.Id == null && l.State == "sending" && l.Text == (string)message["Text"]));
                Show(message);
            });
            Device.JavaAnswers[activity + "messagesSentFailed"] = Answer(args => Lines.Single(l => l.Guid == (string)args[0]).State = "not sent");
            Device.JavaAnswers[activity + "closeChat"] = (Func<object[], object>)(args =>
            {
                Close();
                return true;
            });
        }

        /// <summary>A person's action on the screen: send TEXT, more, clear, block or close.</summary>
        internal static void Act(string action, string text)
        {
            if (!IsOpen)
            {
                Console.WriteLine("no chat open");
                return;
            }
            switch (action)
            {
                case "send":
                    var line = new Line { Sender = "you", Text = text, Guid = System.Guid.NewGuid().ToString(), State = "sending" };
                    Lines.Add(line);
                    Send("SendChatMessage", Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + ",," + line.Guid);
                    break;
                case "more":
                    Send("LoadMoreMessages", null);
                    break;
                case "clear":
                    Lines.Clear();
                    Send("ClearMessages", null);
                    break;
                case "block":
                    Send("BlockUser", null);
                    break;
                case "close":
                    Close();
                    break;
                default:
                    Console.WriteLine("chat: send TEXT | more | clear | block | close");
                    return;
            }
            Console.WriteLine("chat " + action);
        }

        /// <summary>The open conversation, for the Player's list.</summary>
        internal static void List()
        {
            if (!IsOpen) return;
            Console.WriteLine($"Chat (the phone's chat screen) with {Recipient}{(IsRecipientBlocked ? " (blocked)" : "")}");
            foreach (var line in Shown) Console.WriteLine("      " + line);
            if (Error != null) Console.WriteLine("      not loaded: " + Error);
        }

        /// <summary>Each message shown: its sender (and whether it is being sent or was not sent), then its text in quotes.</summary>
        public static IEnumerable<string> Shown => Lines.Select(l => $"{l.Sender}{(l.State == null ? "" : " (" + l.State + ")")}: \"{l.Text}\"");

        /// <summary>A message of the game's, in its place by id (the info line first), or in place of the same one shown.</summary>
        private static void Show(Dictionary<string, object> message)
        {
            var id = (long)message["Id"];
            var line = new Line { Id = id, Sender = (long)message["SenderUserId"] == s_RecipientId ? Recipient : "you", Text = (string)message["Text"] };
            var shown = Lines.FindIndex(l => l.Id == id && id != 0);
            if (shown >= 0) Lines[shown] = line;
            else Lines.Insert(Lines.Count(l => l.Id != null && l.Id < id), line);
        }

        private static void Close()
        {
            IsOpen = false;
            Send("EndChat", null);
        }

        private static void Send(string message, string value) =>
            Engine.Post(() => GameObject.Find("AndroidPluginBridge").SendMessage(message, value, SendMessageOptions.RequireReceiver));

        private static Dictionary<string, object> Decode(object base64) =>
            (Dictionary<string, object>)HSMiniJSON.Json.Deserialize(Encoding.UTF8.GetString(Convert.FromBase64String((string)base64)));

        private static Func<object[], object> Answer(Action<object[]> method) => args =>
        {
            method(args);
            return null;
        };
    }
}
