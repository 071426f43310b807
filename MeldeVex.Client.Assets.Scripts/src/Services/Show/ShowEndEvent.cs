/*
 * A domain event pairing a show-end request with its show model; both are set only in the
 * constructor and are read-only outside the class.
 */
using MeldeVex.Common.Models.Shows;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Show
{
    public class ShowEndEvent : IDomainEvent
	{
		public ShowEndRequest Request { get; private set; }
		public ShowModel ShowModel { get; private set; }

		public ShowEndEvent(ShowEndRequest request, ShowModel showModel)
		{
			Request = request;
			ShowModel = showModel;
		}
	}
}
