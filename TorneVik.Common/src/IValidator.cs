/*
 * Validates an arbitrary object and reports the outcome as a ValidationResult.
 */
namespace TorneVik.Common
{
    public interface IValidator
    {
        ValidationResult Validate( object instance );
    }
}
