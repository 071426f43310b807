/*
 * Domain event with no data; its type alone signals that the user has logged out.
 */
using TorneVik.Common;

namespace TorneVik.Client.Services
{
	public class UserLoggedOutEvent : IDomainEvent
	{
		public UserLoggedOutEvent ()
		{
		}
	}
}
