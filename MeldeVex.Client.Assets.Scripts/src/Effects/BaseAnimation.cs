/*
 * Wraps the Unity Animation component on the same GameObject so subclasses can play one clip at a
 * time and learn when it ends. PlayAnimation stops whatever ran before, sets the wrap mode, plays
 * the clip and raises AnimationStarted. If a completion action is given, it stores it in Callback
 * and starts a coroutine that polls each frame until the clip stops, then clears and invokes it.
 * Stop cancels that coroutine and the animation without running the completion, while
 * CompleteAtEnd snaps to the last frame and runs it.
 */
using UnityEngine;

using System;
using System.Collections;

using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
	[RequireComponent(typeof (Animation))]
	public abstract class BaseAnimation: MonoBehaviour
	{
		public Action<AnimationClip> AnimationStarted;
		
		private const WrapMode DefaultWrapMode = WrapMode.Once;
		
		[SerializeField]
		private Animation _targetAnim;
		private Action _callback;
		
		//----------------------------------------------------------------
		// Properties
		//----------------------------------------------------------------
		
		protected BaseAnimation()
		{}
		
		public bool IsPlaying
		{
			get { return Anim.isPlaying; }
		}
		
		/// <summary>
		/// Falls back to the Animation on this GameObject when none was assigned in the inspector;
		/// RequireComponent keeps one present.
		/// </summary>
		protected Animation Anim
		{
			get
			{
				if (_targetAnim == null)
				{
					_targetAnim = GetComponent<Animation>();
				}
				
				return _targetAnim;
			}
	
			set
			{
				_targetAnim = value;
			}
		}
		
		protected Action Callback
		{
			get { return _callback; }
	
			set
			{
				if (value != null && _callback != null)
				{

				}
			
				_callback = value;
			}
		}
	
		protected IEnumerator CurrentAnimRoutine { get; set; }
		
		//----------------------------------------------------------------
		// Methods
		//----------------------------------------------------------------

		protected void Awake()
		{
			if (Anim != null && isActiveAndEnabled)
			{
				Anim.IsPlaying(string.Empty);
			}
		}

		// This function is automatically invoked in the editor when
		// the script is attached or reset is selected from the context menu
		protected virtual void Reset()
		{
			Animation anim = gameObject.AddMissingComponent<Animation>();
			// Turned off so the clip starts only when PlayAnimation is called.
			anim.playAutomatically = false;
			_targetAnim = anim;
		}

		//----------------------------------------
		// PlayAnimation
		//----------------------------------------
		
		public void PlayAnimation(AnimationClip clip)
		{
			PlayAnimation(clip, DefaultWrapMode);
		}
		
		public void PlayAnimation(AnimationClip clip, WrapMode wrapMode)
		{
			PlayAnimation(clip, wrapMode, null);
		}
		
		public void PlayAnimation(AnimationClip clip, Action onComplete)
		{
			PlayAnimation(clip, DefaultWrapMode, onComplete);
		}
		
		public void PlayAnimation(AnimationClip clip, WrapMode wrapMode, Action onComplete)
		{
			// Cancels any earlier waiting coroutine, but Callback keeps its old value unless a new
			// onComplete replaces it below.
			Stop();
			
			if (clip != null && gameObject.activeInHierarchy)
			{
				AnimationState state = Anim.GetLoadedState(clip);
				state.wrapMode = wrapMode;
				
				// StopSameLayer halts other clips on the same layer before this one starts.
				Anim.Play(state.name, PlayMode.StopSameLayer);
				CoEx.SafeCall(AnimationStarted,clip);
				
				if (onComplete != null)
				{
					Callback = onComplete;
					CurrentAnimRoutine = Co_AnimRoutine(state.name);
					StartCoroutine(CurrentAnimRoutine);
				}
			}
			else
			{
				// Also reached for a null clip. The warning is only for an inactive object, and
				// the completion still runs at once so waiting callers continue.
				if (!gameObject.activeInHierarchy)
				{
					WoFDebug.LogWarning("skipping animation since gameobject is inactive: " + gameObject.name, this);
				}
				
				CoEx.SafeCall(onComplete);
			}
		}
		
		private IEnumerator Co_AnimRoutine(string clipName)
		{
			while (Anim.IsPlaying(clipName))
			{
				yield return null;
			}
			
			// Callback is read and cleared before the call, so a completion that starts another
			// animation keeps the new Callback it sets.
			Action cb = Callback;
			Callback = null;
			cb.SafeCall();
		}

		public void Stop()
		{
			if (CurrentAnimRoutine != null)
			{
				StopCoroutine(CurrentAnimRoutine);
				CurrentAnimRoutine = null;
			}

			if (Anim != null && Anim.isPlaying)
			{
				Anim.Stop();
			}
		}

		/// <summary>
		/// Stops what plays, shows the clip's last frame and then runs the pending completion, so
		/// whoever waits on the animation goes on.
		/// </summary>
		protected void CompleteAtEnd(AnimationClip clip)
		{
			Action pending = Callback;
			Callback = null;
			Stop();
			EndAnimation(clip);
			pending.SafeCall();
		}

		public void EndAnimation(AnimationClip clip)
		{
			if (clip != null && Anim != null)
			{
				AnimationState state = Anim.GetLoadedState(clip);
				// Normalized time 1 is the clip's final frame, so playing from there shows the end
				// pose.
				state.normalizedTime = 1f;
				Anim.Play(state.name, PlayMode.StopSameLayer);
			}
		}
	}
}
