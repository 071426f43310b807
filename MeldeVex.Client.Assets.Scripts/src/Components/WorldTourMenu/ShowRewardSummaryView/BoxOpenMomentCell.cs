/*
 * Plays the reward sequence for an opened prize box. A box and background intro runs first, then
 * one flying particle per prize, which lands in a collectible stamp, a commodity grid slot or a
 * given destination, while a souvenir progress bar and a total-prizes label are kept current.
 * Awake must run first, and Init must come before the intro, the prize animations and HideBox,
 * because each of them uses the box animation cell that Init creates. Callers then use
 * SetUpProgressBar, PlayRewardIntro, PlayPrizeAnimations, HideBox and CleanupStamps in that order.
 * A tap skips the intro or jumps the prize sequence to its final state while the normal sequence
 * keeps running underneath, and both paths share the stamp and grid dictionaries, so a slot made
 * by one is reused by the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using CallbackCollector = MeldeVex.Client.Assets.Scripts.Utilities.CoEx.CallbackCollector;
using MeldeVex.Client.Assets.Scripts.Utilities.Fader;
using MeldeVex.Client.Assets.Scripts.Utilities.TapToSkip;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
	public class BoxOpenMomentCell : MonoBehaviour
	{
		#region embedded classes

		/// <summary>
		/// Running count for one collectible key, seeded from the first prize of that key: Quantity
		/// starts at its NumberOwned and grows by each reward count that SetupFinalStamp adds.
		/// </summary>
		private class StampedPrize
		{
			public StampedPrize(int startQuantity, int maxQuantity)
			{
				Quantity = startQuantity;
				MaxQuantity = maxQuantity;
			}

			#region Properties

			public CollectibleButton StampObject { get; set; }

			public int MaxQuantity { get; private set; }

			public int Quantity { get; set; }

			#endregion

			/// <summary>
			/// Does nothing until SetupFinalStamp has created the stamp button; the count is shown
			/// as Quantity against MaxQuantity.
			/// </summary>
			public void UpdateQuantityText()
			{
				if (StampObject != null)
				{
					WoFDebug.Log("update prize quantity: " + Quantity + "/" + MaxQuantity);
					StampObject.UpdateQuantity(Quantity, MaxQuantity, false, true);
				}
			}
		}

		#endregion

		[SerializeField] private UILabel _counterLabel;
		[SerializeField] private UIAnimation _rewardAnimation;
		[SerializeField] private UIGrid _prizeGrid;

		/// <summary>
		/// Interface to pass tap events into the coroutine
		/// </summary>
		[SerializeField] private TapToSkipAnimationCell _tapToSkipAnimationCell;

		/// <summary>
		/// Prefab to clone for reward TRADE PIECES visual stamp.
		/// </summary>
		[SerializeField] private CollectibleButton _collectibleButtonPrefab;

		[SerializeField] private GiftBoxCommodityRewardItem _giftBoxCommodityRewardItemPrefab;

		[SerializeField] public FaderBase OverallProgressBar;
		[SerializeField] private UILabel _progressLabel;

		[Header("Prize Box Prefabs")]
		[SerializeField] private BoxOpenAnimationCell _boxPrefab;

		#region Transfer Particle Prefabs

		[Header("Transfer Particle Prefabs")]
		[SerializeField] private RewardSouvenirTransferParticle _souvenirTransferParticlePrefab;

		[SerializeField] private RewardSouvenirTransferParticle _uncommonSouvenirTransferParticlePrefab;
		[SerializeField] private bool _uncommonAllowThumbnailTexture;

		[SerializeField] private RewardSouvenirTransferParticle _rareSouvenirTransferParticlePrefab;
		[SerializeField] private bool _rareAllowThumbnailTexture;

		[SerializeField] private bool _commonAllowThumbnailTexture = true;

		[SerializeField] private GiftBoxCommodityTransferParticle _rewardCommodityTransferParticlePrefab;

		[SerializeField] private GiftBoxLetterTileTransferParticle _rewardLetterTransferParticlePrefab;
		#endregion

		#region AnimationTimings

		[SerializeField] private float _initialMinimumParticleDelay = 1.5f;
		[SerializeField] private float _minimumParticleDelay = .2f;

		[SerializeField] private float _skippedAnimationDelay = .2f;

		#endregion

		#region Properties

		private int TotalSouvenirsCount { get; set; }

		private int CurrentSouvenirsCount { get; set; }

		private int InitialSouvenirsCount { get; set; }

		private int _totalPrizesCountDisplay;

		/// <summary>
		/// Setting the value also rewrites the counter label, so Init's assignment of 0 is what
		/// first shows the zero total.
		/// </summary>
		private int TotalPrizesCountDisplay
		{
			get { return _totalPrizesCountDisplay; }

			set
			{
				_totalPrizesCountDisplay = value;
				_counterLabel.text = String.Format("TOTAL PRIZES: {0}", value);
			}
		}

		/// <summary>
		/// Falls back to this cell's own position when the box has no spawn point; reading it needs
		/// Init to have created AnimationCell.
		/// </summary>
		private Vector3 TransferStartPosition
		{
			get { return (AnimationCell.PrizeSpawnPoint ?? transform).position; }
		}

		private BoxOpenAnimationCell AnimationCell { get; set; }

		#endregion

		#region Dictionaries

		/// <summary>
		/// Keyed by CommodityKey, one stamp per key, so repeated prizes of one collectible add into
		/// the same stamp.
		/// </summary>
		private Dictionary<string, StampedPrize> StampsDictionary { get; set; }
		/// <summary>
		/// Keyed by CommodityKey, one grid item per key; HideBox plays the outro of every item held
		/// here.
		/// </summary>
		private Dictionary<string, GiftBoxCommodityRewardItem> GiftBoxCommodityRewardDictionary { get; set; }

		/// <summary>
		/// Commodity prizes whose count SkipToEnd has already added to their slot.
		/// </summary>
		private HashSet<BoxPrizeInfo> SkippedCommodityPrizes { get; set; }

		#endregion

		/// <summary>
		/// Set once a skip starts; from then on SetupFinalStamp no longer moves the progress bar,
		/// because SkipToEnd sets its final value itself.
		/// </summary>
		private bool IsSkipping { get; set; }
		/// <summary>
		/// Set by a tap during the intro so that PlayPrizeAnimations skips at once instead of
		/// showing the tap button again.
		/// </summary>
		private bool SkippedIntro { get; set; }
		private ISkippableCoroutineEnumerator IntroCoroutine { get; set; }

		void Awake()
		{
			StampsDictionary = new Dictionary<string, StampedPrize>();
			GiftBoxCommodityRewardDictionary = new Dictionary<string, GiftBoxCommodityRewardItem>();
			SkippedCommodityPrizes = new HashSet<BoxPrizeInfo>();
		}

		#region Prize Helpers

		/// <summary>
		/// Only the first prize of a key decides the starting quantity and maximum; later prizes
		/// with the same key get that same object whatever their own NumberOwned is.
		/// </summary>
		private StampedPrize GetStampedPrize(BoxPrizeInfo prizeInfo)
		{
			var commodityKey = prizeInfo.CommodityKey;

			StampedPrize result = null;
			if (StampsDictionary.TryGetValue(commodityKey, out result))
			{
				return result;
			}

			result = new StampedPrize(prizeInfo.NumberOwned, prizeInfo.MaxNumber);
			StampsDictionary.Add(commodityKey, result);

			return result;
		}

		/// <summary>
		/// A new item is parented to this cell and added to the prize grid, so each commodity key
		/// takes exactly one grid slot.
		/// </summary>
		private GiftBoxCommodityRewardItem GetCommodityPrize(BoxPrizeInfo prizeInfo)
		{
			var commodityKey = prizeInfo.CommodityKey;

			GiftBoxCommodityRewardItem result = null;
			if (GiftBoxCommodityRewardDictionary.TryGetValue(commodityKey, out result))
			{
				return result;
			}
			result = _giftBoxCommodityRewardItemPrefab.InstantiateWithParent(transform, true);
			GiftBoxCommodityRewardDictionary.Add(commodityKey, result);

			_prizeGrid.AddChild(result.transform);

			return result;
		}

		/// <summary>
		/// An unlisted rarity logs an error and falls back to the common prefab, so a particle is
		/// still shown.
		/// </summary>
		private RewardSouvenirTransferParticle GetTransferParticlePrefabForCollectible(Collectible collectible)
		{
			switch (collectible.Rarity)
			{
				case Rarity.Common:
					return _souvenirTransferParticlePrefab;
				case Rarity.Uncommon:
					return _uncommonSouvenirTransferParticlePrefab;
				case Rarity.Rare:
					return _rareSouvenirTransferParticlePrefab;
				default:
					WoFDebug.LogError("no prefab configured for rarity: " + collectible.Rarity);
					return _souvenirTransferParticlePrefab;
			}
		}

		/// <summary>
		/// An unlisted rarity returns false, which makes the particle wait for the high-definition
		/// image.
		/// </summary>
		private bool ShouldAllowThumbnailForCollectible(Collectible collectible)
		{
			switch (collectible.Rarity)
			{
				case Rarity.Common:
					return _commonAllowThumbnailTexture;
				case Rarity.Uncommon:
					return _uncommonAllowThumbnailTexture;
				case Rarity.Rare:
					return _rareAllowThumbnailTexture;
				default:
					return false;
			}
		}

		#endregion

		public void Init(string boxCommodityKey, GameObject customGiftBoxPrefab)
		{
			AnimationCell = _boxPrefab.InstantiateWithParent(transform, true);
			AnimationCell.InitFromBoxPrefab(customGiftBoxPrefab);

			TotalPrizesCountDisplay = 0;
		}

		public void AdjustSouvenirsProgressBarTransform(OrientationInfo target)
		{
			if (target != null && OverallProgressBar != null)
			{
				OverallProgressBar.transform.position = target.GlobalPosition;
			}
		}

		/// <summary>
		/// CurrentSouvenirsCount is zeroed and the initial count is then added without animation,
		/// so the bar jumps straight there: initial 3 of total 10 shows "3/10" with the fader
		/// forced to 0.3.
		/// </summary>
		public void SetUpProgressBar(int initialSouvenirsCount, int totalSouvenirsCount)
		{
			TotalSouvenirsCount = totalSouvenirsCount;
			CurrentSouvenirsCount = 0;
			InitialSouvenirsCount = initialSouvenirsCount;
			UpdateProgressBar(initialSouvenirsCount, false);
		}

		#region Plays Intro, even if there's nothing to play

		/// <summary>
		/// Only one intro may run at a time. The tap handler is removed both in the completion
		/// callback and in the handler itself, so whichever runs first leaves no subscription;
		/// removing a handler that is not subscribed from a C# event does nothing.
		/// </summary>
		public void PlayRewardIntro(Action onComplete)
		{
			WoFDebug.Assert(IntroCoroutine == null, "IntroCoroutine already exists");

			_tapToSkipAnimationCell.ButtonTapped += AnimationSkipTappedDuringIntroHandler;
			IntroCoroutine = SkippableCoroutineHelper.StartSkippableCoroutine(this, Co_PlayRewardIntro(), () =>
			{
				IntroCoroutine = null;
				_tapToSkipAnimationCell.ButtonTapped -= AnimationSkipTappedDuringIntroHandler;

				onComplete.SafeCall();
			});
		}

		private IEnumerator Co_PlayRewardIntro(Action onComplete = null)
		{
			AudioManager.Instance.PlaySound(AudioClipName.Effects.VannasGiftBoxOpen);
			AnimationCell.PrepareForIntroAnimation();
			// The intro ends as soon as the first of the three finishes: the box's intro callback,
			// the box animation or the background intro.
			yield return SkippableCoroutineHelper.StartParallelSkippableCoroutinesWaitForFirst(this, 
				AnimationCell.Co_WaitForIntroCallback(),
				AnimationCell.Co_PlayAnimationIntro(),
				Co_PlayBackgroundIntro());
			onComplete.SafeCall();
		}

		private IEnumerator Co_PlayBackgroundIntro()
		{
			yield return SkippableAnimationHelper.PlayIntroAsSkippableCoroutine(_rewardAnimation);
		}

		/// <summary>
		/// Besides skipping the running intro, SkippedIntro makes a later PlayPrizeAnimations call
		/// skip the prize sequence too.
		/// </summary>
		private void AnimationSkipTappedDuringIntroHandler(object sender, EventArgs eventArgs)
		{
			SkippedIntro = true;
			_tapToSkipAnimationCell.ButtonTapped -= AnimationSkipTappedDuringIntroHandler;

			_tapToSkipAnimationCell.Show(false);
			if (IntroCoroutine != null)
			{
				IntroCoroutine.Skip();
			}
		}
		#endregion

		#region Play Prize Animations

		/// <summary>
		/// The normal coroutine and, on a skip, SkipToEnd each take a callback from the same
		/// collector, and onComplete is handed to that collector through SetReady. The skip action
		/// does nothing once a skip is under way or the normal sequence has finished. After a
		/// skipped intro it runs immediately, before the first prize's delay has ended.
		/// </summary>
		public void PlayPrizeAnimations(List<BoxPrizeInfo> prizes, Action onComplete, Action<Reward> onStampPrize = null)
		{
			var collector = new CallbackCollector();
			var normalCallback = collector.AddCallback();
			var finishedNormal = false;
			StartCoroutine(Co_PlayPrizeAnimations(prizes, () =>
			{
				finishedNormal = true;
				normalCallback();
			}, onStampPrize));

			//Cant skip until the box is actually open and intro done (finishes tweening out the boxes)
			Action skipAction = () =>
			{
				if (!IsSkipping && !finishedNormal)
				{
					IsSkipping = true;
					SkipToEnd(prizes, collector.AddCallback(), onStampPrize);
				}
			};

			if (SkippedIntro)
			{
				skipAction();
			}
			else
			{
				_tapToSkipAnimationCell.Show(skipAction);
			}

			collector.SetReady(onComplete);
		}

		/// <summary>
		/// Prizes play strictly one after another, each waiting for the previous one; only the
		/// first uses the longer initial delay (1.5 s by default instead of 0.2 s). Letters come
		/// first in the checks, then every non-collectible is treated as a commodity.
		/// </summary>
		private IEnumerator Co_PlayPrizeAnimations(List<BoxPrizeInfo> prizes, Action onComplete, Action<Reward> onStampPrize = null)
		{
			bool isFirst = true;
			foreach (var prizeInfo in prizes)
			{
				if (prizeInfo.IsLetter)
				{
					yield return Co_PlayLetterAnimation(prizeInfo, isFirst);
				}
				else if (!prizeInfo.IsCollectible)
				{
					yield return Co_PlayCommodityAnimation(prizeInfo, isFirst);
				}
				else
				{
					yield return Co_PlayCollectibleAnimation(prizeInfo, isFirst);
				}
				isFirst = false;
			}
			onComplete();
		}

		private bool ShouldPlayDuringSkipping(BoxPrizeInfo prizeInfo)
		{
			return prizeInfo.IsLetter;
		}

		/// <summary>
		/// Builds the final state of every non-letter prize at once and reveals each one on a
		/// stagger; letters are left to the normal sequence. The bar total is recomputed from
		/// InitialSouvenirsCount over all collectible prizes rather than added to what was already
		/// shown.
		/// </summary>
		private void SkipToEnd(IEnumerable<BoxPrizeInfo> prizes, Action onComplete, Action<Reward> onStampPrize = null)
		{
			var callbackCollector = new CallbackCollector();
			var prizeCount = InitialSouvenirsCount;
			var totalTime = 0f;
			foreach (var prizeInfo in prizes)
			{
				if (prizeInfo.IsLetter)
				{
					continue;
				}

				// Each non-letter prize, including those passed over below, pushes later reveals
				// back by _skippedAnimationDelay: at 0.2 s the third non-letter prize is revealed
				// at 0.6 s.
				totalTime += _skippedAnimationDelay;
				if (!prizeInfo.IsCollectible)
				{
					// A commodity whose slot the normal sequence has made is left to it: that
					// sequence keeps running and adds each of its prizes as it lands.
					if (GiftBoxCommodityRewardDictionary.ContainsKey(prizeInfo.CommodityKey))
					{
						continue;
					}

					// The item is built hidden with its count added now and shown at its reveal
					// time; recording the prize stops Co_PlayCommodityAnimation from adding the
					// same count again when its particle lands.
					SetupFinalReward(prizeInfo, null, false);
					SkippedCommodityPrizes.Add(prizeInfo);
					var rewardItem = GiftBoxCommodityRewardDictionary[prizeInfo.CommodityKey];

					var addCallback = callbackCollector.AddCallback();
					var prize = prizeInfo;
					this.WaitAndCallback(totalTime, () =>
					{
						rewardItem.SafeSetVisible(true);
						rewardItem.PlaySkippedAnimation(addCallback);
						onStampPrize.SafeCall(prize.Reward);
					});
				}
				else
				{
					// An existing stamp only adds to the bar total here; its button is left as the
					// normal sequence made it.
					if (StampsDictionary.ContainsKey(prizeInfo.CommodityKey))
					{
						prizeCount += CalculateOverallSouvenirsProgress(prizeInfo, StampsDictionary[prizeInfo.CommodityKey]);
					}
					else
					{
						// Since IsSkipping is already true, this call leaves the bar alone; the
						// prize reaches the bar through prizeCount instead.
						SetupFinalStamp(prizeInfo, null, false);
						var stampedPrize = StampsDictionary[prizeInfo.CommodityKey];

						var addCallback = callbackCollector.AddCallback();
						var prize = prizeInfo;
						prizeCount += CalculateOverallSouvenirsProgress(prizeInfo, stampedPrize);
						this.WaitAndCallback(totalTime, () =>
						{
							stampedPrize.StampObject.SafeActivate();
							stampedPrize.StampObject.PlaySkippedAnimation(addCallback);
							onStampPrize.SafeCall(prize.Reward);
						});
					}
				}
			}
			// Zeroing before adding prizeCount makes the final value absolute: initial 3 plus
			// collectible gains of 2 and 1 gives 6, however much the normal sequence had already
			// added.
			CurrentSouvenirsCount = 0;
			UpdateProgressBar(prizeCount);

			callbackCollector.SetReady(onComplete);
		}

		/// <summary>
		/// When Reward.Commodity is not an Ingredient, an empty letter with common rarity is
		/// animated.
		/// </summary>
		private IEnumerator Co_PlayLetterAnimation(BoxPrizeInfo prizeInfo, bool isFirst)
		{
			var letter = String.Empty;
			var commodity = prizeInfo.Reward.Commodity as Ingredient;
			var rarity = IngredientRarity.Common;
			if (commodity != null)
			{
				letter = commodity.Name;
				rarity = commodity.Rarity;
			}

			var transferParticle = _rewardLetterTransferParticlePrefab.InstantiateThis<GiftBoxLetterTileTransferParticle>();
			transferParticle.gameObject.InitTransform(transform);

			var minDelay = isFirst ? _initialMinimumParticleDelay : _minimumParticleDelay;
			yield return CoEx.Co_WaitForSeconds(minDelay);
			var callbackCollector = new CallbackCollector();
			var animateLetterCallback = callbackCollector.AddCallback();

			// The second sound is passed as the callback of the first PlaySound call, so the two
			// are chained instead of starting together.
			transferParticle.AnimateLetter(letter, rarity, () =>
			{
				//Kind of hacky, but don't want to create an audio reference for this usage of letters
				AudioManager.Instance.PlaySound(AudioClipName.Effects.PassportLevelAcquired, false, 1, audioRef =>
				{
					AudioManager.Instance.PlaySound(AudioClipName.Effects.BonusEnvelopeIntro);
				});
			}, animateLetterCallback);
			// The coroutine resumes only after the letter animation reports that it is done.
			yield return this.YieldForCallback(callbackCollector.SetReady);
		}

		/// <summary>
		/// A prize without DestinationOrientation flies to its grid item, which is made here before
		/// the delay so that a skip during the delay finds the slot and leaves the prize to this
		/// sequence; a prize with a destination flies there and updates no grid item.
		/// </summary>
		private IEnumerator Co_PlayCommodityAnimation(BoxPrizeInfo prizeInfo, bool isFirst)
		{
            WoFDebug.Log(prizeInfo.CommodityKey + " " + prizeInfo.Reward.Count);

			var transferParticle = _rewardCommodityTransferParticlePrefab.InstantiateThis<GiftBoxCommodityTransferParticle>();
			transferParticle.transform.position = TransferStartPosition;
			transferParticle.gameObject.InitTransform(transform);

			var callbackCollector = new CallbackCollector();
			var animateIconCallback = callbackCollector.AddCallback();

			var minDelay = isFirst ? _initialMinimumParticleDelay : _minimumParticleDelay;

		    var useStamp = false;
            GiftBoxCommodityRewardItem rewardItem = null;
		    var endOrientation = prizeInfo.DestinationOrientation;
		    if (endOrientation == null)
		    {
		        useStamp = true;
		        rewardItem = GetCommodityPrize(prizeInfo);
		    }

			// The delay is waited out here, so AnimateIcon gets 0; the start position is read
			// again at launch in case the spawn point has moved.
			this.WaitAndCallback(minDelay, () =>
			{
				Vector3 endPosition = default(Vector3);
				if (useStamp && rewardItem != null)
				{
					endPosition = rewardItem.transform.position;
				}
				else
				{
					endPosition = endOrientation.GlobalPosition;
				}

				transferParticle.transform.position = TransferStartPosition;
				transferParticle.AnimateIcon(prizeInfo.Reward, null, endPosition, 0, () =>
				{
					AudioManager.Instance.PlaySound(AudioClipName.Effects.ShowSummaryShootParticle);
				}, () =>
				{
					AudioManager.Instance.PlaySound(AudioClipName.Effects.VannasGiftStamp);
					// The grid item is filled in only when the particle lands, which keeps the
					// count hidden until the icon arrives; a prize SkipToEnd already added is not
					// added again.
					if (rewardItem != null && !SkippedCommodityPrizes.Contains(prizeInfo))
					{
						SetupFinalReward(prizeInfo, rewardItem, true);
					}
					animateIconCallback();
				});
				
			});

			yield return this.YieldForCallback(callbackCollector.SetReady);
		}

		/// <summary>
		/// Collectibles always fly to DestinationOrientation. The stamp is fetched up front, so a
		/// new key is seeded from this prize, and the delay is passed to AnimateIcon instead of
		/// being waited out first.
		/// </summary>
		private IEnumerator Co_PlayCollectibleAnimation(BoxPrizeInfo prizeInfo, bool isFirst)
		{
            WoFDebug.Log(prizeInfo.Reward.Commodity.Name + " " + prizeInfo.Reward.Count);

			var boxPrizeInfo = prizeInfo;
			var stamp = GetStampedPrize(boxPrizeInfo);
			var transferParticlePrefab = GetTransferParticlePrefabForCollectible(boxPrizeInfo.Collectible);
			var transferParticle = transferParticlePrefab.InstantiateThis<RewardSouvenirTransferParticle>();
			// A rarity whose particle may not start from a thumbnail waits for the high-definition
			// image instead.
			var allowThumbnail = ShouldAllowThumbnailForCollectible(boxPrizeInfo.Collectible);
			transferParticle.CanStartWithThumbnailImage = allowThumbnail;
			transferParticle.WaitForHighDef = !allowThumbnail;
			transferParticle.gameObject.InitTransform(transform.parent);

			var startPosition = TransferStartPosition;
			var endPosition = boxPrizeInfo.DestinationOrientation.GlobalPosition;
			transferParticle.transform.position = startPosition;

			var callbackCollector = new CallbackCollector();
			var animateIconCallback = callbackCollector.AddCallback();

			var minDelay = isFirst ? _initialMinimumParticleDelay : _minimumParticleDelay;

			transferParticle.AnimateIcon(prizeInfo.Reward,null , endPosition, minDelay, () =>
			{
				AudioManager.Instance.PlaySound(AudioClipName.Effects.VannasGiftReveal);
			}, () =>
			{
				AudioManager.Instance.PlaySound(AudioClipName.Effects.VannasGiftStamp);
				//Setup the stamp and update count before animation completes
				SetupFinalStamp(prizeInfo, stamp);
				animateIconCallback();
			});

			yield return this.YieldForCallback(callbackCollector.SetReady);
		}
		#endregion

		#region HELPERS

		/// <summary>
		/// Returns what a prize adds toward the bar, capped at the stamp's maximum: owned 8, reward
		/// 5, max 10 gives 2; owned 12, max 10 gives 0; owned 3, reward 2, max 10 gives 2. It uses
		/// the prize's own NumberOwned, not the stamp's running Quantity.
		/// </summary>
		private int CalculateOverallSouvenirsProgress(BoxPrizeInfo prizeInfo, StampedPrize stamp)
		{
			var isExceedMax = prizeInfo.NumberOwned + prizeInfo.Reward.Count > stamp.MaxQuantity;
			var addedQuantity = isExceedMax ? Math.Max(stamp.MaxQuantity - prizeInfo.NumberOwned, 0) : prizeInfo.Reward.Count;
			return addedQuantity;
		}

		/// <summary>
		/// Adds to the running count and shows it as "current/total"; when animated, TargetT lets
		/// the fader move toward the new fraction, otherwise ForceT sets it at once.
		/// </summary>
		private void UpdateProgressBar(int additionalSouvenirsCount, bool animated = true)
		{
			CurrentSouvenirsCount += additionalSouvenirsCount;
			var t = (float)CurrentSouvenirsCount / (float)TotalSouvenirsCount;

			_progressLabel.SafeSetText(String.Format("{0}/{1}", CurrentSouvenirsCount, TotalSouvenirsCount));

			if (animated)
			{
				OverallProgressBar.TargetT = t;
			}
			else
			{
				OverallProgressBar.ForceT(t);
			}
		}

		/// <summary>
		/// Quantity accumulates, so several prizes of one key sum into one grid item, and Commodity
		/// is overwritten by the latest prize.
		/// </summary>
		private void SetupFinalReward(BoxPrizeInfo prizeInfo, GiftBoxCommodityRewardItem rewardItem = null, bool visible = true)
		{
			if (rewardItem == null)
			{
				rewardItem = GetCommodityPrize(prizeInfo);
			}
			
			rewardItem.Commodity = prizeInfo.Reward.Commodity;
			rewardItem.Quantity += prizeInfo.Reward.Count;
			rewardItem.SafeSetVisible(visible);
		}

		/// <summary>
		/// On first use the button is created at the prize's destination, showing the stamp's
		/// quantity before this prize; Quantity is then raised and shown against the maximum. For
		/// example, owned 4, reward 2, max 10 first shows 4 and then 6/10. The prize counter grows
		/// by the reward count even while skipping.
		/// </summary>
		private void SetupFinalStamp(BoxPrizeInfo prizeInfo, StampedPrize stamp = null, bool active = true)
		{
			if (stamp == null)
			{
				stamp = GetStampedPrize(prizeInfo);
			}
			
			if ( !IsSkipping )
			{
				var addedQuantity = CalculateOverallSouvenirsProgress(prizeInfo, stamp);
				UpdateProgressBar(addedQuantity);	
			}
			TotalPrizesCountDisplay += prizeInfo.Reward.Count;

			if (stamp.StampObject == null)
			{
				stamp.StampObject = _collectibleButtonPrefab.InstantiateWithParent(transform, true);
				var orientation = prizeInfo.DestinationOrientation;
				stamp.StampObject.transform.position = orientation.GlobalPosition;
				stamp.StampObject.ButtonParentLocalScale = orientation.LocalScale;

				stamp.StampObject.SetupFromCollectible(prizeInfo.Collectible, stamp.Quantity, true);
			}
			

			stamp.Quantity += prizeInfo.Reward.Count;

			stamp.UpdateQuantityText();
			stamp.StampObject.SafeSetActive(active);
		}


		#endregion

		/// <summary>
		/// The box outro runs first; grid item outros are then started without waiting, and
		/// onComplete follows only the background outro.
		/// </summary>
		public void HideBox(Action onComplete = null)
		{
			AnimationCell.PlayOutro(() =>
			{
				foreach (var prize in GiftBoxCommodityRewardDictionary.Values)
				{
					prize.PlayOutro();
				}
				_rewardAnimation.PlayOutro(onComplete);
			});
		}

		/// <summary>
		/// Only stamp buttons are destroyed and forgotten; commodity grid items and the
		/// skipped-commodity set are kept.
		/// </summary>
		public void CleanupStamps()
		{
			foreach (var stamp in StampsDictionary.Values)
			{
				if (stamp.StampObject != null)
				{
					Destroy(stamp.StampObject.gameObject);
					stamp.StampObject = null;
				}
			}

			StampsDictionary.Clear();
		}
	}
}
