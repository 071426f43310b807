/*
 * Builds a box-opening cell from a chest prefab. The prefab is instantiated as a temporary object,
 * and its named direct children supply sprites, a tint color, particle effects and
 * intro/outro/idle clips to this cell's own widgets and MutableUIAnimation. The temporary object
 * is then destroyed. Callers drive playback afterwards through the animation commands.
 * IntroAnimationPlaying is a flag set by PrepareForIntroAnimation and cleared by the intro
 * coroutine or IntroAnimationCallback, and Co_WaitForIntroCallback polls it once per frame.
 */
using System;
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView {
	public class BoxOpenAnimationCell : MonoBehaviour {
		[SerializeField] private MutableUIAnimation _animation;
		[SerializeField] private Transform _prizeSpawnPoint;

		[SerializeField] private UI2DSprite _boxBase;
		[SerializeField] private UI2DSprite _boxLid;

		/// <summary>
		/// Each entry's name selects the child of the prefab's Effects container that is moved
		/// under that entry.
		/// </summary>
		[SerializeField] private Transform[] _effectsParents;
		[SerializeField] private UIWidget[] _widgetsToTint;

		public Transform PrizeSpawnPoint {
			get { return _prizeSpawnPoint; }
		}

		private bool IntroAnimationPlaying { get; set; }

		/// <summary>
		/// Every lookup is optional: a missing child or component leaves the matching widget or
		/// clip as it was. Effect transforms are reparented out of the instance before it is
		/// destroyed at the end, so they survive while the rest of the prefab copy is removed.
		/// </summary>
		public void InitFromBoxPrefab(GameObject prefab) {

			//Create an instance of the prefab that fit's into this container and animate it.
			var chestGameObject = Instantiate(prefab);
			var chestTransform = chestGameObject.transform;

			// Set the sprites for the box
			var boxBaseSprite = GetComponentInChildByName<SpriteRenderer>(chestTransform, "BoxBase");
			if (boxBaseSprite != null) {
				_boxBase.sprite2D = boxBaseSprite.sprite;
			}

			var boxLidSprite = GetComponentInChildByName<SpriteRenderer>(chestTransform, "BoxLid");
			if (boxLidSprite != null) {
				_boxLid.sprite2D = boxLidSprite.sprite;
			}

			// Tint the sprites if there is a color source
			var tintRenderer = GetComponentInChildByName<Renderer>(chestTransform, "TintColor");
			// The AnimatedColor on a widget gets the same color as the widget itself, so a color
			// animation starts from the tint instead of the previous color.
			if (tintRenderer != null) {
				foreach (var widget in _widgetsToTint) {
					widget.color = tintRenderer.material.color;
					var widgetAnimatedColor = widget.GetComponent<AnimatedColor>();
					if (widgetAnimatedColor != null) {
						widgetAnimatedColor.color = tintRenderer.material.color;
					}
				}
			}

			// Re-Parent the particle effects
			var effectsContainer = GetComponentInChildByName<Transform>(chestTransform, "Effects");
			if (effectsContainer != null) {
				foreach (var effectParent in _effectsParents) {
					// Example: an entry named "Glow" takes the Effects child named "Glow". An
					// entry with no matching child is skipped.
					var effect = GetComponentInChildByName<Transform>(effectsContainer, effectParent.name);
					if (effect != null) {
						// After reparenting, the local transform is reset so the effect sits at
						// its new parent's origin rather than keeping its offset from the prefab.
						effect.parent = effectParent;
						effect.ResetLocalTransform();
						ApplyBehavioursToChildren(effectParent.gameObject, effect.gameObject);
					}
				}
			}

			// Setup the animations
			var animationContainer = GetComponentInChildByName<Transform>(chestTransform, "Animation");
			if (animationContainer != null) {
				var introAnimation = GetComponentInChildByName<Animation>(animationContainer, "Intro");
				if ((introAnimation != null) && (introAnimation.clip != null)) {
					_animation.SetIntro(introAnimation.clip);
				}
				var outroAnimation = GetComponentInChildByName<Animation>(animationContainer, "Outro");
				if ((outroAnimation != null) && (outroAnimation.clip != null)) {
					_animation.SetOutro(outroAnimation.clip);
				}
				var idleAnimation = GetComponentInChildByName<Animation>(animationContainer, "Idle");
				if ((idleAnimation != null) && (idleAnimation.clip != null)) {
					_animation.SetIdle(idleAnimation.clip);
				}
			}
			
			// Destroy the prefab container instance.
			Destroy(chestGameObject);
		}

		/// <summary>
		/// Each ParticleSystem under root gets a new ParticleAnimationHelper. The helper copies the
		/// template's DestroyAfterPlaying and ReparentOnPlay flags and is registered as a slave of
		/// the template's helper. Without a template helper, the particles get no helper.
		/// </summary>
		private void ApplyBehavioursToChildren(GameObject template, GameObject root) {
			// Make sure that Particles play and clean themselves up
			var templateParticleHelper = template.GetComponent< ParticleAnimationHelper>();
			if (templateParticleHelper != null) {
				var particlesContainers = root.GetComponentsInChildren<ParticleSystem>();
				foreach (var particlesContainer in particlesContainers) {
					var childParticleHelper = particlesContainer.gameObject.AddComponent<ParticleAnimationHelper>();
					childParticleHelper.DestroyAfterPlaying = templateParticleHelper.DestroyAfterPlaying;
					childParticleHelper.ReparentOnPlay = templateParticleHelper.ReparentOnPlay;
					templateParticleHelper.AddSlaveHelper(childParticleHelper);
				}
			}

			// Make sure that effects render correctly on top of the chest.
			var templateRenderFQModifier = template.GetComponent<RenderQueueModifier>();
			if (templateRenderFQModifier != null) {
				templateRenderFQModifier.ResetRenderers();
			}
		}

		/// <summary>
		/// Transform.Find with a plain name searches only direct children. Returns null when the
		/// child is missing or has no component of type T.
		/// </summary>
		private static T GetComponentInChildByName<T>(Transform trans, string name) where T : Component {
			var child = trans.Find(name);
			if (child != null) {
				var comp = child.GetComponent<T>();
				if (comp != null) {
					return comp;
				}
			}
			return null;
		}

		#region Animation Commands
		
		public void PlayIdle() {
			_animation.PlayIdle();
		}

		public void PlayOutro(Action onComplete = null) {
			_animation.PlayOutro(onComplete);
		}

		public void PrepareForIntroAnimation() {
			IntroAnimationPlaying = true;
		}

		/// <summary>
		/// The flag is cleared in the helper's callback and again after the yield completes, so it
		/// ends false once the helper's coroutine finishes.
		/// </summary>
		public IEnumerator Co_PlayAnimationIntro() {
			yield return SkippableAnimationHelper.PlayIntroAsSkippableCoroutine(_animation, () => {
						IntroAnimationPlaying = false;
			});
			IntroAnimationPlaying = false;
		}
		
		public void IntroAnimationCallback() {
			IntroAnimationPlaying = false;
		}
		
		/// <summary>
		/// Returns immediately if the flag is already false. Otherwise it yields one frame at a
		/// time until one of the clearing paths runs.
		/// </summary>
		public IEnumerator Co_WaitForIntroCallback() {
			while (IntroAnimationPlaying) {
				yield return null; // Still playing intro animation
			}
		}
		#endregion Animation Commands
	}
}
