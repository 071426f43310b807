namespace TMPro
{
    /// <summary>
    /// Internal, so only code in this assembly can implement or call it; duration and
    /// ignoreTimeScale are read-only to callers.
    /// </summary>
    internal interface ITweenValue
    {
        /// <summary>
        /// Called by the owner of the tween object.
        /// </summary>
        /// <param name="floatPercentage"></param>
        void TweenValue(float floatPercentage);

        /// <summary>
        /// Should the tween ignore Time.Scale ?
        /// </summary>
        bool ignoreTimeScale { get; }

        /// <summary>
        /// How long the tween should last.
        /// </summary>
        float duration { get; }

        /// <summary>
        /// Reurns true if the object whose value will be tweened is still active.
        /// </summary>
        /// <returns></returns>
        bool ValidTarget();

    }
}
