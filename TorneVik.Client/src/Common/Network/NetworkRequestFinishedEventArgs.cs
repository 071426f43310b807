namespace TorneVik.Common.Network
{
    /// <summary>
    /// Handed to NetworkService.NetworkRequestFinished with the raw reply, before it is decoded.
    /// </summary>
    public class NetworkRequestFinishedEventArgs
    {
        public string RequestId { get; set; }
        public int PayloadLength { get; set; }
        public bool TimedOut { get; set; }
        public int SentLength { get; set; }
        public int HttpStatusCode { get; set; }
        public byte[] Payload { get; set; }
    }
}
