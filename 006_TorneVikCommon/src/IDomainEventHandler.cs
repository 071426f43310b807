namespace TorneVik.Common
{
    /// <summary>
    /// Typed handler; contravariant so a handler of a base event can handle derived events.
    /// </summary>
    public interface IDomainEventHandler<in T> : IDomainEventHandler where T : IDomainEvent
    {
        void Handle(T evt);
    }
}
