/*
 * Carries no data; raised when the rollout feature set changes.
 */
using TorneVik.Common;

namespace TorneVik.Client.Services {
    public class FeaturesUpdatedEvent : IDomainEvent {
    }
}
