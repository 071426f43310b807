/*
 * Event data carrying which login button type was pressed, set once at construction and read-only
 * afterwards.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
	public class LoginButtonEventArgs : EventArgs
	{
		public LoginButtonEventArgs(LoginButtonType type)
		{
			LoginButtonType = type;
		}
		
		public LoginButtonType LoginButtonType { get; private set; }
	}
}
