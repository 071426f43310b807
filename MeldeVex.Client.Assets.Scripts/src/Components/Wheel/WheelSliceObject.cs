/*
 * Drives one wheel wedge's visuals. SetSlice fills in the money label, prize card and dollar or
 * head-to-head graphics from a Slice and the factory's settings. The Set* methods write textures,
 * colours and UV side into this renderer's material instance. When the wheel lands here,
 * AnimateLanded gets a separate wedge object from the factory, places it over this one and hides
 * this one. The copy then eases to the animation root and plays intro, idle (or a tutorial
 * prompt), then an outro that despawns it. A full-screen effect and an attached replacement slice
 * run alongside the idle. Init must supply the factory before SetSlice or any animation is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Common.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class WheelSliceObject : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the integer value of SliceAnimationType; out-of-range types fall back to the
        /// last entry.
        /// </summary>
        [SerializeField]
        private List<UIAnimation> _animations;
        [SerializeField]
        private Renderer _renderer;
        /// <summary>
        /// Optional second renderer; only SetTexture2 and OnDestroy use it.
        /// </summary>
        [SerializeField]
        private Renderer _renderer2;
        /// <summary>
        /// Hidden while this wedge's animation copy plays; when null, the whole GameObject is
        /// hidden instead.
        /// </summary>
        [SerializeField]
        private GameObject _hideRoot;
        /// <summary>
        /// Objects switched off on the animating copy while it plays.
        /// </summary>
        [SerializeField]
        private GameObject[] _hideOnAnimate;
        [SerializeField]
        private WheelSliceMoneyLabel _moneyLabel;
        [SerializeField]
        private GameObject _prizeCard;
        /// <summary>
        /// Parent transform for an attached replacement slice; AttachReplacementSliceObject asserts
        /// it is set.
        /// </summary>
        [SerializeField]
        private Transform _replacementSliceRoot;
        [SerializeField]
        private GameObject[] _dollarGraphicObjects;
        [SerializeField]
        private GameObject[] _h2hGraphicObjects;
        private Slice Slice { get; set; }
        /// <summary>
        /// Filled in Awake in the same order as _animations, so ResetAnimationWedge can restore
        /// each animation's start pose by index.
        /// </summary>
        private List<Vector3> WedgeAnimationStartLocalScales { get; set; }
        private List<Quaternion> WedgeAnimationStartLocalRotations { get; set; }
        private List<Vector3> WedgeAnimationStartLocalPositions { get; set; }
        private WheelSliceFactory Factory { get; set; }

        /// <summary>
        /// When null, the full-screen effect is skipped and its completion is reported at once.
        /// </summary>
        public FullScreenWedgeEffect FullScreenWedgeEffectPrefab { get; set; }

        /// <summary>
        /// Component that holds the replacement wheel slice object.
        /// (e.g. this wheel slice holds the slice that will replace it if going in for the whammy!)
        /// </summary>
        public WheelSliceObject ReplacementSliceObject { get; private set; }

        // =============================
        // Unity Life-Cycle
        // =============================

        private void Awake()
        {
            // Emergency init since this can't be done at time of construction.
            WedgeAnimationStartLocalScales = new List<Vector3>();
            WedgeAnimationStartLocalRotations = new List<Quaternion>();
            WedgeAnimationStartLocalPositions = new List<Vector3>();

            // Records each animation's starting local transform before anything moves it.
            foreach (var anim in _animations)
            {
                WedgeAnimationStartLocalScales.Add(anim.transform.localScale);
                WedgeAnimationStartLocalRotations.Add(anim.transform.localRotation);
                WedgeAnimationStartLocalPositions.Add(anim.transform.localPosition);
            }

            // Reading Renderer.material makes Unity create a per-renderer material instance, so
            // later Set* calls change only this wedge. OnDestroy destroys these instances.
            var material = _renderer.material;
            if (_renderer2 != null)
            {
                var material2 = _renderer2.material;
            }
        }

        // =============================
        // Behaviors
        // =============================

        public void Init(WheelSliceFactory factory)
        {
            Factory = factory;
        }

        /// <summary>
        /// Sets the wheel slice with the corresponding slice. This can be called multiple times on the same 
        /// WheelSlice. Make sure all the properties are properly set. 
        /// </summary>
        /// <param name="slice">Slice.</param>
        public void SetSlice(Slice slice, bool wheelElement = true, int? replacementAmount = null)
        {
            Slice = slice;

            // && binds tighter than ||, so the label is set for money or league wedges, and also
            // for any non-wheel element given a replacement amount.
            if (slice.IsMoneyWedge() || slice.IsLeagueWedge() || !wheelElement && replacementAmount.HasValue)
            {
                if (_moneyLabel != null)
                {
                    // A supplied replacement amount takes priority over the slice's own total,
                    // even on money wedges.
                    var amount = replacementAmount.HasValue ? replacementAmount.Value : slice.TotalAmount;
                    var formattedAmountString = Factory.GetFormattedCurrencyText(amount);
                    _moneyLabel.SetSliceText(formattedAmountString);
                }
                else
                {
                    WoFDebug.LogError("Trying to set the money amount of a wedge that has no money label! Slice type is " + slice.Type);
                }
            }

            // The prize card shows only on Money or Mystery slices that carry a prize buff.
            var showPrizeCard = slice.Type.EqualsAny(SliceType.Money, SliceType.Mystery) && slice.HasPrizeBuff;
            _prizeCard.SafeSetActive(showPrizeCard);

            // Both graphic sets are reapplied on every call, because the same object can be given
            // a new slice later.
            SetDollarObjectsEnabled(Factory.UseDollarGraphics);
            SetH2HObjectsEnabled(Factory.UseH2HGraphics);
        }

        private void SetDollarObjectsEnabled(bool dollarObjectsEnabled)
        {
            foreach (var dollarObj in _dollarGraphicObjects)
            {
                dollarObj.SafeSetActive(dollarObjectsEnabled);
            }
        }

        private void SetH2HObjectsEnabled(bool h2hObjectsEnabled)
        {
            foreach (var h2hObj in _h2hGraphicObjects)
            {
                h2hObj.SafeSetActive(h2hObjectsEnabled);
            }
        }

        public void SetTexture(Texture tex)
        {
            // Passes the texture to the shader's _MainTex property on this renderer's material
            // instance.
            _renderer.material.SetTexture("_MainTex", tex);
        }

        public void SetTexture2(Texture tex)
        {
            if (_renderer2 == null)
            {
                WoFDebug.LogError("trying to set texture2 but don't have a renderer for it");
                return;
            }
            _renderer2.material.mainTexture = tex;
        }

        public void SetSide(bool rightSide)
        {
            // Sets the shader float _SwapUVs to 1 for the right side and 0 otherwise.
            _renderer.material.SetFloat("_SwapUVs", rightSide ? 1.0f : 0.0f);
        }

        public void SetColors(Color innerColor, Color outerColor)
        {
            _renderer.material.SetColor("_InnerColor", innerColor);
            _renderer.material.SetColor("_OuterColor", outerColor);
        }

        public void AnimateSubSlice(int subSliceIndex, Action callback, WheelSettings.Slice.SliceAnimationType animType)
        {
            // The factory supplies a separate object for the sub-slice, which plays without any
            // replacement-started notification.
            var subSlice = Factory.GetWheelSliceObject(Slice, subSliceIndex, false);
            var slice = Slice.GetSubSlice(subSliceIndex);
            AnimateLanded(subSlice, slice, callback, animType, null);
        }

        public void AnimateLanded(Action callback,
                                  Action replacementAnimationStarted,
                                  Slice surpriseSlice = null,
                                  WheelSettings.Slice.SliceAnimationType animType = WheelSettings.Slice.SliceAnimationType.Exciting)
        {
            // Animates the slice this wedge currently shows.
            AnimateLanded(Slice, callback, replacementAnimationStarted, surpriseSlice, animType);
        }

        public void AnimateLanded(Slice slice,
                                  Action callback,
                                  Action replacementAnimationStarted,
                                  Slice replacementSlice = null,
                                  WheelSettings.Slice.SliceAnimationType animType = WheelSettings.Slice.SliceAnimationType.Exciting)
        {
            var sliceObject = Factory.GetWheelSliceObject(slice, replacementSlice, false);
            AnimateLanded(sliceObject, slice, callback, animType, replacementAnimationStarted);
        }

        /// <summary>
        /// The animating copy is snapped to this wedge's world pose, then this wedge is hidden. It
        /// becomes visible again just before the caller's callback runs, when the copy finishes.
        /// </summary>
        public void AnimateLanded(WheelSliceObject sliceObject,
                                  Slice slice,
                                  Action callback,
                                  WheelSettings.Slice.SliceAnimationType animType,
                                  Action replacementAnimationStarted)
        {
            sliceObject.transform.position = transform.position;
            sliceObject.transform.rotation = transform.rotation;

            sliceObject.PlayAnimation(() =>
            {
                SetNormalHiding(false);
                callback();
            }, animType, replacementAnimationStarted);
            SetNormalHiding(true);
        }

        public void PlayAnimation(Action callback, WheelSettings.Slice.SliceAnimationType animType, Action replacementStartedCallback)
        {
            // Hiding and the one-second ease to the animation root start before the animation
            // check below, so they happen even when there is nothing to play.
            SetAnimationHiding(true);
            MoveToAnimationRoot();

            if (_animations.IsNullOrEmpty())
            {
                WoFDebug.LogError("Why doesn't wedge " + this + " have any animations?");
                // With no animations, completion is reported immediately so the caller is not left
                // waiting.
                callback.SafeCall();
                return;
            }

            // Clamps the type to the list. For example, a type with integer value 3 and two
            // animations uses index 1.
            var safeAnimType = Math.Min((int)animType, _animations.Count - 1);
            var anim = _animations[safeAnimType];
            anim.PlayIntro(() =>
            {
                // Three completion hooks are registered, for the idle, the full-screen effect and
                // the replacement slice. The caller's callback is handed over only after all three
                // have been added.
                var cbCollector = new CoEx.CallbackCollector();

                var animCallback = cbCollector.AddCallback();
                // The outro starts only after the idle reports done, and the outro's end despawns
                // this object through CleanupSelf.
                var animCallbackWithOutro = new Action(() => 
                {
                    animCallback();
                    anim.PlayOutro(CleanupSelf);
                });

                // On a prize wedge, until the player has completed that prompt, the idle loops
                // with no callback. Closing the prompt then drives the outro and marks the prompt
                // complete.
                if(Slice.Type == SliceType.Prize && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.PrizeWedgeForcedLetterSelect))
                {
                    anim.PlayIdle();
                    Singleton<TutorialService>.Instance.ShowPrompt("Tut_FirstPrizeSlice", () =>
                    {
                        animCallbackWithOutro();
                        Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.PrizeWedgeForcedLetterSelect);
                    });
                }
                else
                {
                    anim.PlayIdle(animCallbackWithOutro);
                }

                // The full-screen effect and the replacement animation start while the idle plays,
                // not after it.
                PlayFullScreenWedgeEffect(cbCollector.AddCallback());
                PlayReplacementSliceEffect(cbCollector.AddCallback(), replacementStartedCallback);

                cbCollector.SetReady(callback);
            });
        }

        public void ResetAnimationWedge()
        {
            // Relies on the lists Awake filled, which have one entry per animation in the same
            // order.
            for (int i = 0; i < _animations.Count; i++)
            {
                var animation = _animations[i];
                animation.transform.localScale = WedgeAnimationStartLocalScales[i];
                animation.transform.localRotation = WedgeAnimationStartLocalRotations[i];
                animation.transform.localPosition = WedgeAnimationStartLocalPositions[i];
            }
            SetNormalHiding(false);
            SetAnimationHiding(false);
            // Also stops any running ease to the animation root.
            StopAllCoroutines();
        }

        public void AttachReplacementSliceObject(WheelSliceObject replacementSliceObject)
        {
            WoFDebug.Assert(_replacementSliceRoot != null, "This WheelSliceObject has no replacement slice root transform!");
            WoFDebug.Assert(ReplacementSliceObject == null, "This WheelSliceObject already has a replacement slice attached!");

            ReplacementSliceObject = replacementSliceObject;
            // Parents the replacement under _replacementSliceRoot so it moves with this wedge
            // until it plays.
            ReplacementSliceObject.gameObject.InitTransform(_replacementSliceRoot);
        }

        private void CleanupSelf()
        {
            StopAllCoroutines();

            if(ReplacementSliceObject != null)
            {
                // Unparents the replacement before this object goes back to the factory.
                ReplacementSliceObject.transform.parent = null;
            }

            Factory.Despawn(this);
        }

        private void SetNormalHiding(bool hiding)
        {
            var root = _hideRoot == null ? gameObject : _hideRoot;
            root.SetActive(!hiding);
        }

        private void SetAnimationHiding(bool hiding)
        {
            foreach (var o in _hideOnAnimate)
            {
                o.SetActive(!hiding);
            }
        }

        /// <summary>
        /// Destroys the material instances created in Awake, since they are not shared assets.
        /// </summary>
        private void OnDestroy()
        {
            if (_renderer != null && _renderer.material != null)
            {
                DestroyImmediate(_renderer.material);
            }
            if (_renderer2 != null && _renderer2.material != null)
            {
                DestroyImmediate(_renderer2.material);
            }
        }

        private void MoveToAnimationRoot()
        {
            // Eases the local position and rotation to the animation root over one second.
            StartCoroutine(Co_EaseToPlace(WheelSettings.Slice.AnimationRootPosition,
                                          WheelSettings.Slice.AnimationRootRotation,
                                          1.0f)); // One second timer for the local position and rotation ease
        }

        private IEnumerator Co_EaseToPlace(Vector3 position, Quaternion rotation, float length)
        {
            var startPos = transform.localPosition;
            var startRot = transform.localRotation;
            var t = 0.0f;
            while (t < length)
            {
                // Maps elapsed time to a 0–1 blend with quadratic ease-in-out over the given
                // length.
                var ease = EasingCurve.QuadEaseInOut(t, 0f, 1f, length);
                transform.localPosition = Vector3.Lerp(startPos, position, ease);
                transform.localRotation = Quaternion.Slerp(startRot, rotation, ease);
                t += Time.deltaTime;
                yield return null;
            }

            // The last frame usually ends short of length, so the final pose is set exactly. With
            // a length of 0 the loop is skipped and the object snaps straight there.
            transform.localPosition = position;
            transform.localRotation = rotation;
        }

        private void PlayFullScreenWedgeEffect(Action onComplete)
        {
            if(FullScreenWedgeEffectPrefab == null)
            {
                onComplete();
                return;
            }

            // The effect is created under the UI world-space camera, not under the wheel.
            var effect = FullScreenWedgeEffectPrefab.InstantiateThis();
            var parent = Singleton<UIService>.Instance.WorldSpaceCamera.transform; 
            effect.gameObject.InitTransform(parent);
            effect.Play(onComplete);
        }

        private void PlayReplacementSliceEffect(Action onComplete, Action onReplacementStarted)
        {
            // Without a replacement slice, its completion hook is reported straight away.
            if(ReplacementSliceObject == null)
            {
                onComplete();
                return;
            }

            ReplacementSliceObject.transform.ResetLocalTransform(true, false, false);
            // Notifies the caller that the replacement is starting, then plays the replacement
            // with the Exciting animation and its slice audio.
            onReplacementStarted.SafeCall();
            ReplacementSliceObject.PlayAnimation(onComplete, WheelSettings.Slice.SliceAnimationType.Exciting, null);
            ReplacementSliceObject.Slice.PlaySliceAudio();
        }
    }
}
