/*
 * Carries a single flag, set at construction and settable later, saying whether a button is being
 * pressed.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	public class ButtonPressedEventArgs : System.EventArgs
	{
		public ButtonPressedEventArgs(bool isPressing)
		{
			IsPressing = isPressing;
		}

		public bool IsPressing { get; set; }
	}
}
