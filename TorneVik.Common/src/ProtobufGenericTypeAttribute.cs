using System;

namespace TorneVik.Common
{
    /// <summary>
    /// This attribute allows us to specify required sub-types for nested
    /// generic response types such as FeaturedMatchResponse<FeaturedMatch>
    /// Protobuf will first serialize FeaturedMatchResponse and the List<T>
    /// contained in that object will serialize FeaturedMatch instances. However
    /// FeatureMatch otherwise has no way of knowing that this type will be serialized
    /// and the protobuf serialization will fail because FeaturedMatch is not marked
    /// as a [ProtoContract] and will cause an InvalidOperationException wrapped in a
    /// TypeInitializationException to be thrown over the wire.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ProtobufGenericTypeAttribute : Attribute
    {
        /// <summary>
        /// The open generic wrapper, for example Response&lt;&gt;, that the marked class is
        /// expected to be nested in.
        /// </summary>
        public Type GenericBaseType { get; set; }

        /// <summary>
        /// Allowed several times per class, once for each wrapper type.
        /// </summary>
        public ProtobufGenericTypeAttribute(Type type)
        {
            GenericBaseType = type;
        }
    }
}
