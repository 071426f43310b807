/*
 * Empty payload for CharacterAnimLabel's intro, idle and outro events; it carries no data.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Utilities.CharacterAnimLabel
{
	public class AnimStateUpdateArgs : EventArgs
	{
	}
}
