/*
 * A domain event with no fields, which signals only through its type.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial
{
    public class TutorialsForceCompletedEvent : IDomainEvent
    {
        public TutorialsForceCompletedEvent() { }
    }
}
