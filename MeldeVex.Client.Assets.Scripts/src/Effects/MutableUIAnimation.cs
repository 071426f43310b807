namespace MeldeVex.Client.Assets.Scripts.Effects
{
    /// <summary>
    /// A specialization of UIAnimation whose properties can be changed at runtime.
    /// </summary>
    public class MutableUIAnimation : UIAnimation
    {
        /// <summary>
        /// These changes take effect the next time the clip is played.
        /// </summary>
        public void SetIntro(UnityEngine.AnimationClip intro)
        {
            _intro = intro;
        }

        public void SetOutro(UnityEngine.AnimationClip outro)
        {
            _outro = outro;
        }

        public void SetIdle(UnityEngine.AnimationClip idle)
        {
            _idle = idle;
        }
    }
}
