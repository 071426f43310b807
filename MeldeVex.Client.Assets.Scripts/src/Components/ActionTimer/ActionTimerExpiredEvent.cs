/*
 * Carries no data; raised when the action countdown timer expires.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.ActionTimer
{
    public class ActionTimerExpiredEvent : IDomainEvent
    {
    }
}
