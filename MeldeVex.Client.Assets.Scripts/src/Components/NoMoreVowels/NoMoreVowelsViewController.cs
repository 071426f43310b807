/*
 * Declares no members, so all of its behaviour comes from ViewController.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.NoMoreVowels
{
	public class NoMoreVowelsViewController : ViewController
	{
	}
}
