/*
 * Waits for all wrapped coroutines. MoveNext returns true while any child reports Finished as
 * false, so it ends only once every child is done. With no children it returns false on the first
 * call.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class SkippableCoroutineJoiner : SkippableCoroutineCollection
    {
        #region Constructors
        public SkippableCoroutineJoiner(params SkippableCoroutine[] coroutines)
            : base(coroutines) {}
        #endregion

        #region Base Override
        public override bool MoveNext()
        {
            for (int i = 0; i < Coroutines.Count; i++)
            {
                if (Coroutines[i].Finished == false)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
