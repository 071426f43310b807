/*
 * Tracks which tutorial prompts a user has seen and which one came last. A prompt counts as seen
 * when it is a key in PromptsShown, whatever its bool value, and the tutorial counts as complete
 * once AllowOpenPlay has been recorded.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tutorial
{
    [ProtoContract]
    public class TutorialModel
    {
        public TutorialModel()
        {
            PromptsShown = new Dictionary<TutorialPrompt, bool>();
        }

        [ProtoMember(1)]
        public Dictionary<TutorialPrompt, bool> PromptsShown { get; set; }

        [ProtoMember(2)]
        public TutorialPrompt LastPromptShown { get; set; }

        private DateTime? LastPromptShownTime { get; set; }

        public bool HasShown(TutorialPrompt prompt)
        {
            return PromptsShown.ContainsKey(prompt);
        }

        public void SetShown(TutorialPrompt prompt)
        {
            LastPromptShown = prompt;
            PromptsShown[prompt] = true;
        }

        /// <summary>
        /// Returns whole seconds since the previous call and then resets the mark, so the first
        /// call returns 0; the mark is private and has no ProtoMember, so it is not serialized.
        /// </summary>
        public int GetAndUpdateDuration()
        {
            var now = DateTime.UtcNow;
            var duration = (int) (LastPromptShownTime.HasValue ? (now - LastPromptShownTime.Value).TotalSeconds : 0);
            LastPromptShownTime = now;
            return duration;
        }

		public bool IsTutorialComplete { get { return HasShown(TutorialPrompt.AllowOpenPlay); } }
    }
}
