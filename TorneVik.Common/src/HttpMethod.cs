/*
 * Protobuf numbering follows declaration order, 0 for Get through 5 for Patch, so inserting a verb
 * shifts later values.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Enumeration of HTTP verbs.
    /// </summary>
    [ProtoContract]
    public enum HttpMethod
    {
        [ProtoEnum]
        Get,
        [ProtoEnum]
        Head,
        [ProtoEnum]
        Post,
        [ProtoEnum]
        Put,
        [ProtoEnum]
        Delete,
        [ProtoEnum]
        Patch,
    }
}
