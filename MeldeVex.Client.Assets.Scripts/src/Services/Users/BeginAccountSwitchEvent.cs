/*
 * Empty domain event that UserService raises when an account switch begins.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Users
{
    using TorneVik.Common;

    public class BeginAccountSwitchEvent : IDomainEvent
    {
    }
}
