/*
 * Shows a collected count on a tooltip tile: above zero, for example 3, the non-zero label reads
 * "3"; at zero or below, only the zero label shows "0".
 */
using MeldeVex.Client.Assets.Scripts.Extensions;

using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
	public class TooltipTileCell : MonoBehaviour
	{
		#region External References

		[SerializeField] private UIWidget _counterContainer;
		[SerializeField] private UILabel _nonZeroCounterLabel;
		[SerializeField] private UILabel _zeroCounterLabel;

		#endregion

		public int Count
		{
			set
			{
				var hasCollected = value > 0;

				_nonZeroCounterLabel.SafeSetTextOrDeactivate(hasCollected ? value.ToString() : null);
				_zeroCounterLabel.SafeSetTextOrDeactivate(!hasCollected ? "0" : null);
			}
		}
	}
}
