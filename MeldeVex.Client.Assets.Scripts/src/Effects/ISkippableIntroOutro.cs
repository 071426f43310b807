using System;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    /// <summary>
    /// Interface to be implemented by objects that are used in Skippable Intro/Outro sequences
    /// </summary>
    public interface ISkippableIntroOutro
    {
        /// <summary>
        /// The Skip methods jump straight to the end state; callers should still expect onComplete
        /// to be called.
        /// </summary>
        void PlayIntro(Action onComplete);
        void PlayOutro(Action onComplete);
        void SkipToEndIntro();
        void SkipToEndOutro();
    }
}
