/*
 * Base for request payloads: IsValid defers to the Validate extension and is virtual, so
 * subclasses can append their own errors after calling it.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    public abstract class Request : IValidatable
    {
        public virtual ValidationResult IsValid()
        {
            return this.Validate();
        }
    }
}
