/*
 * Holds one prize from a box: its reward, its commodity key, its commodity cast to Collectible
 * when it is one, and the owned and maximum counts used for collectibles. DestinationOrientation
 * chooses the collectible or the reward orientation function depending on whether that cast
 * succeeded.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {
	public class BoxPrizeInfo {
		public BoxPrizeInfo (Reward reward, int numberOwned, int maxNumber, Func<Collectible, OrientationInfo> destinationOrientationFunc) {
			Reward = reward;
			CommodityKey = reward.Commodity.Key;
			Collectible = Reward.Commodity as Collectible;
			NumberOwned = numberOwned;
			MaxNumber = maxNumber;
			CollectibleDestinationOrientationFunc = destinationOrientationFunc;
		}

		/// <summary>
		/// Leaves NumberOwned and MaxNumber at 0 and sets no collectible function, so this
		/// constructor suits rewards that are not collectibles.
		/// </summary>
		public BoxPrizeInfo (Reward reward, Func<Reward, OrientationInfo> destinationOrientationFunc = null) {
			Reward = reward;
			CommodityKey = reward.Commodity.Key;
			Collectible = Reward.Commodity as Collectible;
			PrizeDestinationOrientationFunc = destinationOrientationFunc;
		}

		public Reward Reward { get; private set; }
		public string CommodityKey { get; private set; }

		public Collectible Collectible { get; set; }
		public int NumberOwned { get; private set; }

		public int MaxNumber { get; private set; }

		private Func<Collectible, OrientationInfo> CollectibleDestinationOrientationFunc { get; set; }

		private Func<Reward, OrientationInfo> PrizeDestinationOrientationFunc { get; set; }

		public bool IsCollectible {
			get { return (Collectible != null); }
		}

		/// <summary>
		/// Collectible has a public setter, so assigning it after construction changes which of the
		/// two functions is called here.
		/// </summary>
		public OrientationInfo DestinationOrientation {
			get {
				return IsCollectible ? CollectibleDestinationOrientationFunc (Collectible) : PrizeDestinationOrientationFunc (Reward);
			}
		}
		public bool IsLetter {
			get { return Reward.Commodity.CategoryKey == "Letters";}
		}
	}
}
