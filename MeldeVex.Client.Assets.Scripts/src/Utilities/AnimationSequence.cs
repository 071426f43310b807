/*
 * Plays each UIAnimation's intro in list order, starting each one only when the previous one
 * completes.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
	public class AnimationSequence : MonoBehaviour
	{
		public List<UIAnimation> Animations;

		[EditorButton]
		public void PlayAll()
		{
			if (Animations.Count > 0)
			{
				// Index 0 starts at once; its completion callback is built for index 1.
				Animations[0].PlayIntro(PlayNextHelper(1));
			}
		}

		/// <summary>
		/// Builds callbacks lazily: with three animations, 0 gets the callback for 1, which creates
		/// the one for 2, which gets null.
		/// </summary>
		private System.Action PlayNextHelper( int index )
		{
			if( index < Animations.Count )
			{
				return () =>
				{
					Animations[index].PlayIntro( PlayNextHelper( index + 1 ) );
				};
			}

			return null;
		}
	}
}
