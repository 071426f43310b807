namespace TorneVik.Common
{
    /// <summary>
    /// Only named as a field type here; its members are not known.
    /// </summary>
    public enum BonusReferenceType
    {
    }
}
