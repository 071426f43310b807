/*
 * Marker domain event whose handler reselects the avatar material after reparenting.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	public class PlayerViewParentPanelChangedEvent : IDomainEvent
	{
	}
}
