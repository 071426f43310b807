/*
 * Waits on one designated blocking coroutine while carrying others alongside it. MoveNext looks
 * only at whether the blocking one has finished. Because the blocking coroutine is also appended
 * to the shared list, Reset, Skip and the debug string cover it with the rest.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class SkippableCoroutineWaitForFirst : SkippableCoroutineCollection
    {
        #region Constructors
        public SkippableCoroutineWaitForFirst(SkippableCoroutine blockingCoroutine, params SkippableCoroutine[] coroutines)
            : base(coroutines)
        {
            BlockingCoroutine = blockingCoroutine;
            // Added after the params coroutines, so its state appears last in GetDebugState.
            Coroutines.Add(blockingCoroutine);
        }
        #endregion

        #region Properties
        private SkippableCoroutine BlockingCoroutine { get; set; }
        #endregion

        #region Base Override
        public override bool MoveNext()
        {
            return BlockingCoroutine.Finished == false;
        }
        #endregion
    }
}
