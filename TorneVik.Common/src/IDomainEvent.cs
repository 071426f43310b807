namespace TorneVik.Common
{
    /// <summary>
    /// Marks a class as an event that domain event handlers can receive.
    /// </summary>
    public interface IDomainEvent
    {
    }
}
