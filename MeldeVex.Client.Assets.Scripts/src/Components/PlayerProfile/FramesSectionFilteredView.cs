/*
 * Profile section view for vanity frames. It exposes a configured frame scale, a filter caption,
 * the inherited foldout toggle and a placeholder shown when there is no content. Callers drive it
 * entirely through these members. It ignores the hardware back button.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class FramesSectionFilteredView : ProfileSectionContentViewBase
	{
		#region Serialized Fields

		[SerializeField] private float _frameScale;
		[SerializeField] private UILabel _filterLabel;

		[Header("No content")]
		[SerializeField] private GameObject _noContentParent;
		[SerializeField] private UILabel _noContentLabel;
		#endregion

		#region Properties

		internal float FrameScale
		{
			get { return _frameScale; }
		}

		internal string FilterLabel
		{
			set { _filterLabel.SafeSetTextOrDeactivate(value); }
		}

		#endregion

		#region Public

		internal override void SetExpanded(bool expanded)
		{
			// Expanding or collapsing only flips the inherited foldout cell; no other state
			// changes here.
			_foldoutCell.FoldedOut = expanded;
		}

		/// <summary>
		/// Visibility and text are set independently: the placeholder root follows show, and the
		/// label always receives text, which defaults to null.
		/// </summary>
		internal void ShowNoContent(bool show, string text = null)
		{
			_noContentParent.SafeSetActive(show);
			_noContentLabel.SafeSetTextOrDeactivate(text);
		}

		#endregion

		#region View implementation

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		#endregion
	}
}
