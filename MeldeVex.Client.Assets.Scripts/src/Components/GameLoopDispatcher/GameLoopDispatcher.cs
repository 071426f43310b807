/*
 * Raises an UpdateEvent carrying Time.deltaTime through DomainEvents once per Unity frame, from
 * Update.
 */
using TorneVik.Client.Services;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.GameLoopDispatcher
{
	public class GameLoopDispatcher : MonoBehaviour
	{
		void Update ()
		{
			DomainEvents.Raise (new UpdateEvent (Time.deltaTime));
		}
	}
}
