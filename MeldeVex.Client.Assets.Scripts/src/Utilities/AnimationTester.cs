/*
 * Inspector helper that holds Animation components with extra clips. It can play or stop every
 * component, or, per entry, play one clip or queue all its clips.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
	public class AnimationTester : MonoBehaviour
	{
		public AnimationData[] Animations;
		[HideInInspector] public bool Expanded;

		public void PlayAllAnimations()
		{
			foreach (var animData in Animations)
			{
				animData.Animation.Play();
			}
		}

		public void StopAnimations()
		{
			foreach( var animData in Animations )
			{
				animData.Animation.Stop();
			}
		}

		[System.Serializable]
		public class AnimationData
		{
			public Animation Animation;
			public AnimationClip[] AnimationClips;

			public void PlayClip(AnimationClip clip)
			{
				AddClipIfMissing(clip);

				Animation.clip = clip;
				Animation.Play();
			}

			public void PlayAllClips()
			{
				// Stopping first lets the queued clips start immediately instead of after whatever
				// was playing.
				Animation.Stop();

				foreach (var clip in AnimationClips)
				{
					AddClipIfMissing(clip);
					// Each clip is queued behind the ones before it, so the clips play one after
					// another in array order.
					Animation.PlayQueued(clip.name);
				}
			}

			private void AddClipIfMissing(AnimationClip clip)
			{
				// Clips are looked up by name, so a second clip sharing a name with a registered
				// clip is not added.
				if (Animation.GetClip(clip.name) == null)
				{
					Animation.AddClip(clip, clip.name);
				}
			}
		}
	}
}
