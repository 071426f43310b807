/*
 * Plain data holder for one tutorial step's analytics: its name, duration, completion and forced
 * flags.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial
{
    public class TutorialAnalyticInfo
    {
        public bool Complete { get; set; }
        public int Duration { get; set; }
        public string StepName { get; set; }
        public bool Forced { get; set; }

    }
}
