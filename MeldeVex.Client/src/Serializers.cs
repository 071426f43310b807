/*
 * A protobuf-net TypeModel subclass holding one static map from types to integers.
 */
using ProtoBuf.Meta;


namespace MeldeVex.Client
{
    public sealed partial class Serializers : TypeModel
    {
        private static readonly System.Collections.Generic.Dictionary<System.Type, int> knownTypes;


        public Serializers()
        {
        }
    }
}
