/*
 * Logs each step of a view's life (awake, intro and outro start and finish, and skips) while
 * leaving the actual behaviour to the base View. Each log line carries the frame count, the type's
 * shortened name and whether the object is active in the hierarchy. IntroOutroAnimation hands the
 * base class whichever animation source is assigned.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Utilities.AnimationInterface
{
	public class TestAnimationView : View
	{
		[SerializeField] private UIAnimation _uiAnimation;
		[SerializeField] private AnimaticCollection _animaticCollection;

		public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

		/// <summary>
		/// Prefers _uiAnimation. Unity's overloaded null check also treats a destroyed component as
		/// missing, and in that case the collection is returned, which may itself be null.
		/// </summary>
		public override ISkippableIntroOutro IntroOutroAnimation
		{
			get
			{
				if (_uiAnimation != null)
				{
					return _uiAnimation;
				}
				else
				{
					return _animaticCollection;
				}
			}
		}

		protected override void OnAwake()
		{
			Log("OnAwake");
			base.OnAwake();
		}

		public override void PlayIntroAnimations( Action onComplete )
		{
			Log("View started playing intro");
			// Wraps the caller's callback so that the "done" line is logged before onComplete
			// runs.
			base.PlayIntroAnimations( () =>
			{
				Log("View done playing intro");
				CoEx.SafeCall(onComplete);
			});
		}

		public override void PlayOutroAnimations( Action onComplete )
		{
			Log("View started playing outro");
			base.PlayOutroAnimations( () =>
			{
				Log("View done playing outro");
				CoEx.SafeCall(onComplete);
			});
		}

		public override void SkipToEndIntro()
		{
			Log("SkipToEndIntro");
			base.SkipToEndIntro();
		}

		public override void SkipToEndOutro()
		{
			Log( "SkipToEndOutro" );
			base.SkipToEndOutro();
		}

		private void Log( string message, UnityEngine.Object context = null )
		{
			// Defaults the log context to this view when none is given.
			if( context == null )
			{
				context = this;
			}

			Log( message, Color.magenta, context );
		}

		private void Log( string message, Color color, UnityEngine.Object context = null )
		{
			// Produces "[frame]TypeName(activeInHierarchy): message", so the logs show whether a
			// step ran while the object was hidden.
			var fullMessage = string.Format( "[{0}]{1}({2}): {3}", Time.frameCount, this.GetType().ShortenedName(), this.gameObject.activeInHierarchy, message );
			WoFDebug.Log( fullMessage, color, context );
		}
	}
}
