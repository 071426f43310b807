using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
	/// <summary>
	/// Extension methods for <see cref="UILabel"/>s.
	/// </summary>
	public static class UILabelExtensions
	{
		#region Numeric Counters

		/// <summary>
		/// Updates the text of the label with a new <see cref="int"/> in <see cref="CurrencyFormat"/>
		/// If animated, the new text will grow into its new value.
		/// </summary>
		/// <param name="quantityLabel">The <see cref="UILabel"/> whose text is being updated.</param>
		/// <param name="newQuantity">The new number to display, represented by an <see cref="int"/>.</param>
		/// <param name="isAnimated">Whether or not the text is animated with a morphing counter.</param>
		/// <param name="onComplete">Method to execute once the text animation is finished.</param>
		/// <param name="customZeroText">Custom text displayed if newQuantity == 0, in the event longer or more explicit text is needed.</param>
		/// <param name="customCurrencyFormatSettings">Custom currency format definition, for use in cases that deviate from the short format.</param>
		public static void UpdateTextWithMorphCounter(this UILabel quantityLabel, int newQuantity, bool isAnimated = true, Action onComplete = null, string customZeroText = null, DecimalExtensions.CurrencyFormatSettings customCurrencyFormatSettings = null)
		{
			//Build formatted string from in the constructor
			DecimalExtensions.CurrencyFormatSettings currencyFormatSettings = customCurrencyFormatSettings ?? new DecimalExtensions.CurrencyFormatSettings(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 0);

			string formattedQuantityText = newQuantity.CurrencyFormat(currencyFormatSettings);
			if (newQuantity == 0)
			{
				// Zero shows customZeroText when one is given; otherwise the normal formatted
				// zero.
				formattedQuantityText = customZeroText ?? formattedQuantityText;
			}

			if (!isAnimated)
			{
				quantityLabel.text = formattedQuantityText;
				// SafeCall is used so a null onComplete is allowed here and in the coroutine.
				onComplete.SafeCall();
			}
			else
			{
				// The coroutine runs on the CoEx instance, so it is not tied to the label's own
				// object lifetime.
				CoEx.Instance.StartCoroutine(quantityLabel.Co_MorphCounter(newQuantity, formattedQuantityText, onComplete, currencyFormatSettings));
			}
		}

		/// <summary>
		/// Animates a numeric counter ending at the <see cref="newQuantity"/> parameter over 1 second's time.
		/// The <see cref="quantityLabel"/> will reflect each incremental update in <see cref="CurrencyFormat"/>.
		/// If the <see cref="newQuantity"/> is the same as the value parsed from <see cref="quantityLabel"/>, or if a label
		/// has no numeric data and parses as zero, the value is set without a counter animation to save time.
		/// </summary>
		/// <param name="quantityLabel">The <see cref="UILabel"/> whose text is being updated.</param>
		/// <param name="newQuantity">The new number to display, represented by an <see cref="int"/>.</param>
		/// <param name="formattedNewQuantityText">A string reflecting the <see cref="newQuantity"/> parameter.
		/// Should use <see cref="currencyFormatSettings"/>.</param>
		/// <param name="onComplete">Method to execute once the text animation is finished.</param>
		/// <param name="currencyFormatSettings">Custom definition for <see cref="CurrencyFormat"/>.</param>
		/// <returns></returns>
		private static IEnumerator Co_MorphCounter(this UILabel quantityLabel, int newQuantity, string formattedNewQuantityText = null, Action onComplete = null, DecimalExtensions.CurrencyFormatSettings currencyFormatSettings = null)
		{
			// Check for existing label
			var oldQuantity = 0;
			// Drops every non-digit, so "$1,250" reads as 1250 and a label with no digits reads as
			// 0.
			var digitsOnly = new Regex(@"[^\d]"); // Strip non-numbers via regex
			var oldQuantityString = digitsOnly.Replace(quantityLabel.text, string.Empty);
			// A failed parse, for example on overflow, leaves oldQuantity at 0 and the count
			// starts from zero.
			int.TryParse(oldQuantityString, out oldQuantity);

			// Check if our value is unchanged, or if our new sum would be unchanged
			if (newQuantity == oldQuantity)
			{
				quantityLabel.text = formattedNewQuantityText;
				onComplete.SafeCall();
				yield break;
			}

			// Used regardless of how quantities are assembled
			var counterSoundId = Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesCounter);

			// Calculate step size
			const float totalSecondsForAnimation = 1.0f;
			// Decreases give a negative diff, so the counter runs downward just as it runs upward.
			var diff = newQuantity - oldQuantity;
			float stepPerSecond = diff/totalSecondsForAnimation;
			float elapsedTime = 0.0f;

			while (elapsedTime < totalSecondsForAnimation)
			{
				//Since these won't always be a huge numbers, work fast but with whole numbers. Not having a regex here speeds us up immensely just trying to clear out a few characters without making sizable garbage.
				elapsedTime += Time.deltaTime;
				// Frame time can overshoot the one second, so the shown value may briefly pass the
				// target before the final text.
				quantityLabel.text = (oldQuantity + Mathf.RoundToInt(stepPerSecond * elapsedTime)).CurrencyFormat(currencyFormatSettings);

				yield return null;
			}

			// Finish by setting the complete string
			quantityLabel.text = formattedNewQuantityText;
			// The counter sound is stopped only on this path; the early exit never started one.
			Singleton<AudioManager>.Instance.StopSound(counterSoundId);
			onComplete.SafeCall();
		}

		#endregion
	}
}
