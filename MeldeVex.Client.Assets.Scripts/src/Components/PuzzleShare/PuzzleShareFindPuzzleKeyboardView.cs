/*
 * Displays the find-puzzle keyboard area: the typed-code label, the placeholder the keyboard
 * aligns to, and a searching label.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare {
	public class PuzzleShareFindPuzzleKeyboardView : View
	{
		[SerializeField] private UILabel _inputLabel;
		[SerializeField] private Transform _keyboardViewPlaceholder;
		[SerializeField] private UILabel _lookingForPuzzleLabel;

		/// <summary>
		/// Ignores the hardware back button; the surrounding find screen's view responds to it
		/// instead.
		/// </summary>
		public override HardwareBackButtonSupport HardwareBackButtonResponse {
			get {
				return HardwareBackButtonSupport.Ignore;
			}
		}
		
		internal Transform KeyboardViewPlaceholder { get { return _keyboardViewPlaceholder; } }
			
		private string PuzzleCode {
			get {
				return _inputLabel.text;
			}
			set {
				// If the label is missing, setting the code does nothing.
				if (_inputLabel != null) {
					_inputLabel.text = value;
				}
			}
		}

		internal void Init(Transform placeholder)
		{
			var uiWidget = GetComponent<UIWidget>();
			uiWidget.SetAnchor(placeholder);
		}

		internal void SetCode(string code)
		{
			PuzzleCode = code;
		}

		internal void SetState(PuzzleShareFindPuzzleKeyboardState state)
		{
			// KEYBOARD shows only the keyboard and LOOKINGFORPUZZLE shows only the searching
			// label; any other state hides both.
			_keyboardViewPlaceholder.gameObject.SafeSetActive(state == PuzzleShareFindPuzzleKeyboardState.KEYBOARD);
			_lookingForPuzzleLabel.gameObject.SafeSetActive(state == PuzzleShareFindPuzzleKeyboardState.LOOKINGFORPUZZLE);
		}
	}
}
