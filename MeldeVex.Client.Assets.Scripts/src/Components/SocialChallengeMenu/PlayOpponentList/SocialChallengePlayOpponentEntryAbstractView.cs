/*
 * Base view and controller for rows in the opponent list. A caller passes a Transform to Init, and
 * on load the controller hands it to the view, whose GridCellStretch component stretches the row
 * to that transform's width.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public abstract class SocialChallengePlayOpponentEntryAbstractView : View
	{
		internal Transform WidthStretchTransform { set { gameObject.GetComponent<GridCellStretch>().StretchToWidth(value); } }
	}

	public abstract class SocialChallengePlayOpponentEntryAbstractViewController : ViewController
	{
		private Transform WidthStretchTransform { get; set; }

		/// <summary>
		/// Must be called before the view loads, because ViewDidLoad asserts that the transform is
		/// set.
		/// </summary>
		public void Init(Transform widthStretchTransform)
		{
			WidthStretchTransform = widthStretchTransform;
		}

		protected override void ViewDidLoad()
		{
			var view = GetView<SocialChallengePlayOpponentEntryAbstractView>();
			WoFDebug.Assert(WidthStretchTransform != null, "Creating a PlayOpponentEntryView without anything to size itself to!");
			view.WidthStretchTransform = WidthStretchTransform;
		}
	}
}
