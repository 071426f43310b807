/*
 * Unity view for the world tour menu screen. It exposes spawn containers and the map prefab,
 * forwards the back button and touch-area callbacks as events, and plays or skips an intro
 * overlay. Zoom animations are delegated to a UIAnimation.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
	public class WorldTourMenuUIView : Scripts.ViewManagement.View
	{
        [SerializeField]
        public Transform ButtonsPanelSpawnContainer;
        [SerializeField]
        public Transform NavigationFooterSpawnContainer;
        [SerializeField]
        public Transform SocialToastSpawnContainer;
	    [SerializeField]
	    public Transform AchievementsToastSpawnContainer;

        [SerializeField]
        private Collider _touchCollider;
        
        [SerializeField]
        private WorldTourMenuMapScreen _map3DViewPrefab;

        [SerializeField]
        private Transform _introOverlayPrefab;

        [SerializeField]
        private UIAnimation _uiAnimation;

        internal event EventHandler BackButtonPressed;

        internal event EventHandler TouchAreaPressEvent;
        internal event EventHandler TouchAreaTapEvent;
        internal event EventHandler TouchAreaDragEvent;
        internal event EventHandler TouchAreaReleaseEvent;

        public WorldTourMenuMapScreen Map3DViewPrefab { get { return _map3DViewPrefab; } }

        internal bool SkipIntro { get; set; }

		public override void OnBackButtonPressed()
		{
            BackButtonPressed.InvokeIfNotNull(this);
		}

		/// <summary>
		/// Tells the view framework that this screen responds to the hardware back button.
		/// </summary>
		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Respond; }
		}

		public override void PlayIntroAnimations(Action onComplete)
		{
			// Skipping still calls onComplete, and then ends the screen transition directly.
			if (SkipIntro)
			{
				onComplete();
				Singleton<UIService>.Instance.EndScreenTransition(null, true);
				return;
			}

			// The overlay is parented under this view with a fixed panel depth and destroyed when
			// its timeline finishes, before onComplete is called.
			var introOverlay = Instantiate(_introOverlayPrefab);
			introOverlay.gameObject.InitTransform(transform);
			introOverlay.GetComponent<UIPanel>().depth = 8001;
			
			var introOverlayAnimation = introOverlay.GetComponentInChildren<AnimationTimeline>();
			introOverlayAnimation.PlayAllAnimations(() =>
			{
				Destroy(introOverlay.gameObject);
				onComplete();
			});
		}

		/// <summary>
		/// Each touch-area handler raises its event with null EventArgs when there are subscribers.
		/// </summary>
		public void OnTouchAreaPress()
		{
			if (TouchAreaPressEvent != null)
			{
				TouchAreaPressEvent(this, null);
			}
		}
		public void OnTouchAreaRelease()
		{
			if (TouchAreaReleaseEvent != null)
			{
				TouchAreaReleaseEvent(this, null);
			}
		}
		public void OnTouchAreaDrag()
		{
			if (TouchAreaDragEvent != null)
			{
				TouchAreaDragEvent(this, null);
			}
		}
		public void OnTouchAreaTap()
		{
			if (TouchAreaTapEvent != null)
			{
				TouchAreaTapEvent(this, null);
			}
		}

		/// <summary>
		/// Zoom out maps to the UIAnimation intro, and zoom in maps to its outro.
		/// </summary>
		public void PlayZoomOutAnimation()
		{
			_uiAnimation.PlayIntro();
		}

		public void PlayZoomInAnimation()
		{
			_uiAnimation.PlayOutro();
		}
    }
}
