using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Only named as a field type here; its fields are not known.
    /// </summary>
    [ProtoContract]
    public class GiftBoxDto
    {
    }
}
