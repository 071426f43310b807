/*
 * Protobuf-serialized counter of edit-name popup showings in H2H, starting at zero.
 */
using ProtoBuf;

namespace MeldeVex.Client.Assets.Scripts.Services.PlayerProfile
{
	[ProtoContract]
	public class EditNamePopupShowedTimes 
	{
		public EditNamePopupShowedTimes()
		{
			TimesShowedInH2H = 0;
		}

		[ProtoMember(1)]
		public int TimesShowedInH2H { get; set; }
	}
}
