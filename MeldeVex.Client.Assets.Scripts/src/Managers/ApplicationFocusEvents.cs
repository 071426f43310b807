/*
 * Three empty marker events for application focus changes, where the type itself is the message.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class ApplicationLostFocusEvent : IDomainEvent {}
    public class ApplicationGainedFocusEvent : IDomainEvent {}
    public class ApplicationFastGainedFocusEvent : IDomainEvent { }
}
