/*
 * A domain event with no data, so its type alone is the signal.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Show
{
    public class CategoryChangedEvent : IDomainEvent
	{
		public CategoryChangedEvent()
		{
		}
	}
}
