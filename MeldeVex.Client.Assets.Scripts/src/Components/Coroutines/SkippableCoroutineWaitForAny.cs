/*
 * Ends as soon as any wrapped coroutine reports Finished: MoveNext returns false at the first
 * finished child and true otherwise. With no children the loop never finds a finished one, so it
 * keeps returning true.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class SkippableCoroutineWaitForAny : SkippableCoroutineCollection
    {
        #region Constructors
        public SkippableCoroutineWaitForAny(params SkippableCoroutine[] coroutines)
            : base(coroutines) {}
        #endregion

        #region Base Override
        public override bool MoveNext()
        {
            for (int i = 0; i < Coroutines.Count; i++)
            {
                if (Coroutines[i].Finished)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
