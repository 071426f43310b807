using System;

namespace TorneVik.Common
{
    /// <summary>
    /// Marks an event class as data the server sends to clients; carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServerEventDataAttribute : Attribute
    {
    }
}
