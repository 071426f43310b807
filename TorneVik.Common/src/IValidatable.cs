namespace TorneVik.Common
{
    /// <summary>
    /// Used to determine if the instance is valid. This is useful 
    /// to ensure an object is correct prior to using it.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Returns a result object rather than throwing on invalid state.
        /// </summary>
        ValidationResult IsValid();
    }
}
