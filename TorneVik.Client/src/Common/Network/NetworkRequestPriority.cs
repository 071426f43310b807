namespace TorneVik.Common.Network
{
    public enum NetworkRequestPriority
    {
        /// <summary>
        /// Alone pauses all Low and High requests while it runs.
        /// </summary>
        Low
        ,High
        ,Alone //All other low/high priority requests will be paused while this is executing
    }
}
