using System.Collections.Generic;
using MeldeVex.Common.Models.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
	using JetBrains.Annotations;

	/// <summary>
	/// Extension methods for <see cref="MeldeVex.Common.Models.Tutorial.TutorialModel"/>.
	/// </summary>
	public static class TutorialModelExtensions
	{
		/// <summary>
		/// Deep copies the <see cref="TutorialModel"/>.
		/// </summary>
		/// <returns>A new <see cref="TutorialModel"/> whose values match this one.</returns>
		public static TutorialModel Clone([NotNull] this TutorialModel originalModel)
		{
			// The dictionary is copied so edits to the clone's prompts leave the original
			// unchanged; its keys and values are copied as they are.
			return new TutorialModel
			{
				PromptsShown = new Dictionary<TutorialPrompt, bool>(originalModel.PromptsShown),
				LastPromptShown = originalModel.LastPromptShown
			};
		}
	}
}
