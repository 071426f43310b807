/*
 * Shows one collectible in the collection-complete moment and moves it from where it was spawned
 * toward a holder transform. Init records the cell's current position and scale as its starting
 * point, so the transform must be placed before Init is called. The owning view then steps
 * position and scale by factors it computes. It can also switch on AutoRepositionToHolder, which
 * makes Update pin the cell to the holder every frame.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {
	public class CollectionCompleteCollectibleCell : MonoBehaviour {

		private const string MaskPropertyName = "_AlphaTex";

		[SerializeField] private UITexture _mainTexture;
		[SerializeField] private UITexture _maskTexture;
		[SerializeField] private SingleAnimation _glowAnimation;

		private Transform PositionHolder { get; set; }

		private OrientationInfo InitialOrientation { get; set; }

		private Material InstancedMaterial { get; set; }

		public bool AutoRepositionToHolder { get; set; }

		/// <summary>
		/// The first assignment copies the mask material into a per-cell instance, so the texture
		/// is set on this cell's own copy; OnDestroy frees that copy.
		/// </summary>
		private Texture Texture {set {
				_mainTexture.mainTexture = value;
				if (InstancedMaterial == null) {
					InstancedMaterial = new Material (_maskTexture.material);
					_maskTexture.material = InstancedMaterial;
				}
				_maskTexture.material.SetTexture (MaskPropertyName, value);
			}
		}

		public void Init (Collectible collectible, Transform positionHolder) {
			InitialOrientation = transform.GetOrientationInfo ();
			PositionHolder = positionHolder;
			SetupGraphic (collectible);
		}

		protected void SetupGraphic(Collectible collectible, Action onComplete = null) {
			Locations.LocationAssetHelper.Instance.GetCollectibleTexture (collectible, delegate(Texture asset) {
				Texture = asset;
				onComplete.SafeCall ();
			});
		}

		/// <summary>
		/// Unclamped, so 0 gives the starting position, 1 gives the holder, and values above 1
		/// overshoot past the holder.
		/// </summary>
		public void TransitionToHolderPosition (float t) {
			transform.position = Vector3.LerpUnclamped (InitialOrientation.GlobalPosition, PositionHolder.position, t);
		}

		/// <summary>
		/// Multiplies the recorded starting scale, so 0 shrinks the cell to nothing and 1 restores
		/// its spawned size.
		/// </summary>
		public void UpdateScale (float t) {
			transform.localScale = InitialOrientation.LocalScale * t;
		}

		public void PlayGlowAnimation(Action onComplete = null) {
			_glowAnimation.SafePlay(onComplete);
		}

		void Update() {
			if (AutoRepositionToHolder) {
				TransitionToHolderPosition (1.0f);
			}
		}

		void OnDestroy() {
			if (InstancedMaterial != null) {
				DestroyImmediate (InstancedMaterial);
				InstancedMaterial = null;
			}
		}
	}
}
