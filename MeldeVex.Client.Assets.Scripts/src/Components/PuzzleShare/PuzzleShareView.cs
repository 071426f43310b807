/*
 * Shows the puzzle share screen's header and hosts its help button, and passes hardware back
 * presses on through BackButtonPressed for a listener to handle.
 */
using System;

using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using MeldeVex.Client.Assets.Scripts.Extensions;
using JetBrains.Annotations;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
	public class PuzzleShareView : View
	{
		#region Internal Variables: Inspector Set
		[SerializeField] private UILabel _viewHeaderLabel;
        [SerializeField] private UIWidget _helpButtonSpawnContainer;
		#endregion

		#region Events
		internal event EventHandler BackButtonPressed;
		#endregion

		#region Properties
		/// <summary>
		/// Respond makes the view take hardware back presses, which then reach OnBackButtonPressed.
		/// </summary>
		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Respond;}
		}
	
		#endregion

		#region Public Methods
		internal void SetViewHeaderText(string headerLabelText) { _viewHeaderLabel.text = headerLabelText; }


		public override void OnBackButtonPressed()
		{
            BackButtonPressed.InvokeIfNotNull(this);
		}

        internal UIWidget HelpButtonSpawnContainer { get { return _helpButtonSpawnContainer; } }
   

		#endregion
	}
}
