/*
 * Plays several BaseAnimation clips together and invokes one action after all of them finish. Each
 * animation is stored in Anims under its hash code. Its completion removes that key, and the
 * removal that empties Anims triggers OnAllComplete. Stop clears the pending action first, then
 * stops and removes every tracked animation, so a cancelled batch never reports completion. Anims
 * is created in Awake, which must run before PlayBatch.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
	// Play a batch of animations and fire a callback when they're all done.
	public abstract class BatchAnimator: MonoBehaviour
	{
		//----------------------------------------------------------------
		// Properties
		//----------------------------------------------------------------
		
		protected BatchAnimator()
		{}
		
		protected Dictionary<int, BaseAnimation> Anims { get; set; }
		protected Action OnAllComplete { get; set; }
		
		//----------------------------------------------------------------
		// Methods
		//----------------------------------------------------------------
		
		public virtual void Awake()
		{
			Anims = new Dictionary<int, BaseAnimation>();
			Stop();
		}

        public void PlayBatch(IList<KeyValuePair<BaseAnimation, AnimationClip>> anims)
		{
			PlayBatch(anims, null);
		}

        public void PlayBatch(IList<KeyValuePair<BaseAnimation, AnimationClip>> animPairs, Action onAllComplete)
		{
			Stop();
			
			if (animPairs != null && animPairs.Count > 0)
			{
				OnAllComplete = onAllComplete;
				
				var keys = new List<int>();
				
				foreach (var animPair in animPairs)
				{
					// Every key is registered before any clip plays, because PlayAnimation
					// completes at once for a null clip or an inactive object. Without this, the
					// first such completion would empty Anims and fire OnAllComplete early.
					keys.Add(AddAnimation(animPair.Key));
				}
				
				for (int i = 0; i < animPairs.Count; i++)
				{
					BaseAnimation anim = animPairs[i].Key;
					AnimationClip clip = animPairs[i].Value;
					
					// The local is declared inside the loop, so each lambda captures its own key
					// and not the shared counter.
					var key = keys[i];
					anim.PlayAnimation(clip, onComplete: () => ProcessCompletedAnimation(key));
				}
			}
		}
		
		public void Stop()
		{
			OnAllComplete = null;
			
			if (Anims != null && Anims.Count > 0)
			{
				// Iterates a copy because RemoveAnimation deletes from Anims.
				var anims = new Dictionary<int, BaseAnimation>(Anims);
			
				foreach (KeyValuePair<int, BaseAnimation> kvp in anims)
				{
					RemoveAnimation(kvp.Key);
				}
				
				Anims.Clear();
			}
		}
		
		private void ProcessCompletedAnimation(int key)
		{
			// RemoveAnimation returns false for a key that is already gone, so a repeated
			// completion or one arriving after Stop is ignored. If one animation appears twice,
			// its later PlayAnimation cancels the earlier wait, and the batch ends with the later
			// clip.
			if (RemoveAnimation(key) && Anims.Count == 0 && OnAllComplete != null)
			{
				OnAllComplete();
			}
		}
		
		private int AddAnimation(BaseAnimation anim)
		{
			int key = anim.GetHashCode();
			
			if (Anims.ContainsKey(key))
			{
				RemoveAnimation(anim);
			}

			Anims.Add(key, anim);

			return key;
		}

		private bool RemoveAnimation(BaseAnimation anim)
		{
			int key = anim.GetHashCode();

			return RemoveAnimation(key);
		}

		private bool RemoveAnimation(int key)
		{
			BaseAnimation anim;
			
			if (Anims.ContainsKey(key) && Anims.TryGetValue(key, out anim))
			{
				anim.Stop();
				Anims.Remove(key);
				return true;
			}
		
			return false;
		}
	}
}
