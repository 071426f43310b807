namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    /// <summary>
    /// Idle is the zero value, so new fields of this type start as Idle.
    /// </summary>
    public enum AnimationState
    {
        Idle,
        Started,
        Finished
    }

    public enum UIAnimationMode
    {
        Intro,
        Idle,
        Outro
    }
}
