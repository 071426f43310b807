/*
 * Receives string messages from the native Android side by method name and forwards them: Google
 * Play auth codes to GoogleAuth and chat actions to MessageService. Messages with several values
 * pack their parts with a ",," delimiter, which TryGetParams and ParseAuthCode split apart.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using TorneVik.Common;
using static MeldeVex.Client.Assets.Scripts.Utilities.AndroidHelper.AuthHelper;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.AndroidBridge
{
    public class AndroidPluginBridge : MonoBehaviour
    {
        private const string UnityMsgDelimiter = ",,";

        #region Native Messaging

        public void GooglePlayAuthTokenReceived(string msg)
        {
            // An empty or single-part message yields an empty code, which is still forwarded.
            string authCode = ParseAuthCode(msg);

            GoogleAuth._GooglePlayAuthCodeReceived(authCode);
        }

        public void GooglePlayAuthTokenRefreshed(string msg)
        {
            // msg can have two params in the format "token,,userEmail"
            string authCode = ParseAuthCode(msg);

            GoogleAuth._GooglePlayAuthTokenRefreshed(authCode);
        }
        #endregion

        #region WoFStore Cross-Platform Chat 

        public void LoadMoreMessages()
        {
            Singleton<MessageService>.Instance.LoadMoreMessages();
        }

        public void SendChatMessage(string msg)
        {
            WoFDebug.LogError(msg);

            string[] messageParams;
            // Needs both parts. For example, "hello,,42" gives the message "hello" and the buddy
            // "42", while a message with fewer than two parts is dropped without sending anything.
            if (!TryGetParams(msg, 2, out messageParams))
            {
                return;
            }

            string message = messageParams[0];
            string buddyId = messageParams[1];

            Singleton<MessageService>.Instance.SendMessage(message, buddyId);
        }

        public void ClearMessages()
        {
            Singleton<MessageService>.Instance.ClearMessages();
        }

        public void BlockUser()
        {
            Singleton<MessageService>.Instance.BlockUser();
        }

        public void EndChat()
        {
            Singleton<MessageService>.Instance.EndChat();
        }

        /// <summary>
        /// Splitting keeps empty entries, and more parts than expected still pass; callers read
        /// only the first ones.
        /// </summary>
        private bool TryGetParams(string msg, int expectedLength, out string[] ret)
        {
            ret = msg.Split(new[] { UnityMsgDelimiter }, StringSplitOptions.None);
            return (ret.Length >= expectedLength);
        }

        /// <summary>
        /// Needs a token and at least one more part: "abc,,user" returns "abc", while "abc" alone
        /// returns an empty string.
        /// </summary>
        private string ParseAuthCode(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return string.Empty;
            }

            string[] authCodeAndEmail = msg.Split(new[] { UnityMsgDelimiter }, StringSplitOptions.None);

            if (authCodeAndEmail.Length < 2)
            {
                return string.Empty;
            }

            return authCodeAndEmail[0];
        }
        #endregion
    }
}
