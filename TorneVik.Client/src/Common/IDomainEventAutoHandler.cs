namespace TorneVik.Common
{
    /// <summary>
    /// A handler that DomainEvents.RegisterDomainEventHandlers finds by scanning an assembly and
    /// creates itself (so it needs a public parameterless constructor); it is never registered by hand.
    /// </summary>
    public interface IDomainEventAutoHandler<in T> : IDomainEventHandler<T> where T : IDomainEvent
    {
    }
}
