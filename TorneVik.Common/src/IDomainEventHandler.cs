namespace TorneVik.Common
{
    /// <summary>
    /// Untyped base, so handlers of different event types can be kept in one list.
    /// </summary>
    public interface IDomainEventHandler
    {
    }

    /// <summary>
    /// Typed handler; contravariant so a handler of a base event can handle derived events.
    /// </summary>
    public interface IDomainEventHandler<in T> : IDomainEventHandler where T : IDomainEvent
    {
        void Handle(T evt);
    }
}
