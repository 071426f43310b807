using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using Vector3 = UnityEngine.Vector3;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {
	/// <summary>
	/// Reward particle that shows a count label, plays an intro animation and then transfers to a
	/// target; subclasses supply the graphic.
	/// </summary>
	public abstract class BaseGiftBoxRewardTransferParticle : RewardTransferParticle {
		[SerializeField] private UILabel _label;
		[SerializeField] private SouvenirStampedTrigger _stampedTrigger;
		[SerializeField] private GameObject _animationContainer;
		[SerializeField] private SingleAnimation _introAnimation;

		public event EventHandler SouvenirStamped;

		protected override void Awake() {
			base.Awake();
			_stampedTrigger.Stamped += SouvenirStampedHandler;
			_animationContainer.Deactivate();
		}

		private string LabelText {
			set { _label.SafeSetText(value); }
		}

		protected abstract void SetupGraphic(Reward reward, Action onComplete);

		/// <summary>
		/// Sets up the reward, runs its intro animation and then transfers it from fromPos to toPos.
		/// The intro starts once the graphic is set up and the minimum delay has passed, or after a
		/// fallback timeout, whichever comes first.
		/// </summary>
		public void AnimateIcon(Reward collectible, Vector3? fromPos, Vector3 toPos, float minimumDelay,
		                        Action animationStartedCallback = null, Action animationFinishedCallback = null) {
			// A count of zero or less shows no number.
			LabelText = collectible.Count > 0 ? collectible.Count.ToString() : string.Empty;

			// Guards against running the intro twice, since both the ready callback and the
			// fallback timer can fire.
			bool startedAnimation = false;
			Action runAnimation = () => {
				startedAnimation = true;
				_animationContainer.Activate();
				animationStartedCallback.SafeCall();
				// Transfer is held back until the intro finishes; with no intro animation,
				// PlayIfNotNull decides whether the continuation still runs.
				AllowTransfer = false;
				_introAnimation.PlayIfNotNull(() => {
					AllowTransfer = true;
					AnimateIcon(fromPos, toPos, animationFinishedCallback);
				});
			};

			var collector = new CoEx.CallbackCollector();
			var collectibleSetupCallback = collector.AddCallback();
			// set up the icon graphic for a sub-class
			SetupGraphic(collectible, collectibleSetupCallback);
			var minimumDelayCallback = collector.AddCallback();
			// And also wait at least the min delay

			this.WaitAndCallback(minimumDelay, minimumDelayCallback);
			collector.SetReady(() => {
				if (startedAnimation == false) {
					runAnimation();
				}
			});

			// If neither of the callbacks pan out, then play prize-reveal automatically
			this.WaitAndCallback(minimumDelay + 2.0f, () => {
				if (startedAnimation == false) {
					runAnimation();
				}
			});
		}

		private void SouvenirStampedHandler(object sender, EventArgs e) {
			SouvenirStamped.InvokeIfNotNull(this);
		}
	}
}
