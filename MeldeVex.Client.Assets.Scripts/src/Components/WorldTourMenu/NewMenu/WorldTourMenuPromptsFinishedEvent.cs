/*
 * Two payload-free domain events: one signals that the user claimed the world tour menu, the other
 * that the prompt sequence ended.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
	public class UserClaimedWorldTourMenuControlEvent : IDomainEvent
    {

    }
    public class WorldTourMenuPromptsFinishedEvent : IDomainEvent
    {
    }
}
