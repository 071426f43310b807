using System;
using UnityEngine;
using UnityEngine.Experimental.Networking;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Collects the whole response into one shared static buffer instead of allocating per request.
    /// </summary>
    public class NetworkDownloadHandler : DownloadHandlerScript
    {
        /// <summary>
        /// 256 KB chunk buffer passed to Unity, which fills it for each ReceiveData call.
        /// </summary>
        private static readonly byte[] ChunkBuffer = new byte[1024 * 256]; //static memory footprint alloc at yield
        /// <summary>
        /// Static and shared by every handler, so two downloads at once would write into the same
        /// array.
        /// </summary>
        private static byte[] _receivedContent = new byte[1024 * 1024 * 2]; //static memory footprint alloc at start (2MB)

        public NetworkDownloadHandler() : base(ChunkBuffer)
        {

        }

        /// <summary>
        /// Raw data downloaded
        /// </summary>
        public byte[] ReceivedContent => _receivedContent;

        /// <summary>
        /// Only the first ReceivedLength bytes of ReceivedContent belong to this download.
        /// </summary>
        public int ReceivedLength { get; private set; }

        /// <summary>
        /// Returns null because the data is read through ReceivedContent and ReceivedLength.
        /// </summary>
        protected override byte[] GetData() { return null; }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            // Returning false tells Unity to stop the download.
            if (data == null || data.Length < 1)
            {
                return false;
            }

            // Grows when the next chunk would reach or pass the end. Example: 2 MB held plus 256
            // KB incoming gives about 3.4 MB.
            if (ReceivedLength + dataLength >= _receivedContent.Length)
            {
                Debug.LogWarning("Expanding network receive buffer due to large message; consider larger default");
                //simple dynamic buffer expand logic with some wiggle room
                var backup = new byte[_receivedContent.Length];
                Array.Copy(_receivedContent, backup, _receivedContent.Length);
                _receivedContent = new byte[Mathf.CeilToInt((ReceivedLength + dataLength) * 1.5f)];
                // Only the bytes already received are copied into the larger array.
                Array.Copy(backup, _receivedContent, ReceivedLength);
            }
            Array.Copy(data, 0, _receivedContent, ReceivedLength, dataLength);
            ReceivedLength += dataLength;
            return true;
        }

        protected override void CompleteContent()
        {
            //no clean-up required, but the interface requires override
        }

        //called when headers are received
        protected override void ReceiveContentLength(int contentLength)
        {
            // this is to allow this custom Handler work also with unknown content-length (contentLength=-1) 
            if (contentLength > _receivedContent.Length)
            {
                // Sized 1.5 times the announced length. An unknown length of -1 never passes the
                // check, so growth is left to ReceiveData.
                _receivedContent = new byte[Mathf.CeilToInt(contentLength * 1.5f)];
            }
        }
    }
}
