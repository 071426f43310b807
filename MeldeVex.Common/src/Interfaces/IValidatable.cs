/*
 * Contract for types that check themselves and return a ValidationResult.
 */
using TorneVik.Common;

namespace MeldeVex.Common.Interfaces
{
    public interface IValidatable
    {
        ValidationResult IsValid();
    }
}
