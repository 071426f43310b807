/*
 * Domain event holding the updated DeviceUserDto, set once when the event is constructed.
 */
using TorneVik.Common;

namespace TorneVik.Client.Services
{
	public class UserInfoUpdatedEvent : IDomainEvent
	{
		public DeviceUserDto User { get; private set; }

		public UserInfoUpdatedEvent (DeviceUserDto user)
		{
			this.User = user;
		}
	}
}
