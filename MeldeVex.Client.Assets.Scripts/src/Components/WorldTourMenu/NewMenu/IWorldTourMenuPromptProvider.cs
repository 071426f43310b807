using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    /// <summary>
    /// Common interface of world tour menu prompt providers with helpers to decide whether
    /// to hide or show map bg based on common outputs of those components
    /// </summary>
    public interface IWorldTourMenuPromptProvider
    {
        /// <summary>
        /// Higher-priority providers resolve before lower ones.
        /// </summary>
        WorldTourMenuPromptProviderPriority Priority { get; }

        /// <summary>
        /// Kickstarts necessary requests for provider to present prompts.
        /// </summary>
        /// <param name="onComplete">Triggers when all necessary requests has been fulfilled</param>
        void GetPromptsReady(Action onComplete);

        /// <summary>
        /// Actually resolves all the prompts.
        /// It first resolves a high-priority prompt prior to lower-priority ones; and gives its priority with action after the dismissal of the prompt.
        /// In case of completeness of the prompt, it gives null.
        /// </summary>
        /// <param name="onComplete"></param>
        void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete);
    }
}
