namespace TorneVik.Common
{
    /// <summary>
    /// Stores data objects that can create a copy of themselves.
    /// </summary>
    public interface ILocalizable<out T>
    {
        /// <summary>
        /// Gets a copy of this object for the current localization.
        /// </summary>
        T CopyForLocalization();
    }
}
