/*
 * Pairs a category name with a dictionary that maps each vanity frame to a value of the caller's
 * chosen type; the constructor stores both references as given.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	public class FrameCategoriesData<T>
	{
		public FrameCategoriesData(string category, System.Collections.Generic.Dictionary<VanityFrame, T> framesData)
		{
			this.Category = category;
			this.FramesDictionary = framesData;
		}
		public string Category { get; set; }
		public System.Collections.Generic.Dictionary<VanityFrame, T> FramesDictionary { get; set; }
	}
}
