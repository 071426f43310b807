/*
 * Domain event carrying one frame's elapsed seconds, fixed at construction.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.GameLoopDispatcher
{
	public class UpdateEvent : IDomainEvent
	{
		public float DeltaTime { get; private set; }

		public UpdateEvent (float deltaTime)
		{
			DeltaTime = deltaTime;
		}
	}
}
