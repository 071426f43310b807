namespace TorneVik.Common.Serialization
{
    /// <summary>
    /// ATTENTION!!!!!!
    /// These serialization methods aren't actually supported by the Network request pipeline.
    /// There are other ways to do them now, but if this enum isn't cleaned up, it can only
    /// represent an illusion that we support other serialization methods.
    /// </summary>
    public enum SerializationMethod
    {
        /// <summary>
        /// Kept only by name; the network pipeline does not support these methods.
        /// </summary>
        Protobuf
        ,Json
    }
}
