using TorneVik.Common;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;

namespace MeldeVex.Client.Assets.Scripts.Services.PlayerProfile
{
	/// <summary>
	/// Occurs after new vanity frame gets equipped by the user
	/// </summary>
	public class EquippedVanityItemsEvent : IDomainEvent
	{
		public EquippedVanityItemsEvent(VanityItems vanityItems)
		{
			this.EquippedVanityItems = vanityItems;

			// The frame is derived once at construction, so it reflects the items passed in rather
			// than later changes.
			this.EquippedVanityFrame = vanityItems.ToVanityFrame();
		}

		/// <summary>
		/// All VanityItems currently worn by the user
		/// </summary>
		public VanityItems EquippedVanityItems
		{
			get;
			private set;
		}

		/// <summary>
		/// The VanityFrame currently worn by the user
		/// </summary>
		public VanityFrame EquippedVanityFrame
		{
			get;
			private set;
		}
	}
}
