/*
 * Wraps a group of SkippableCoroutine handles as one yieldable enumerator, leaving subclasses to
 * decide in MoveNext when the group counts as done. The base class forwards Reset and Skip to
 * every wrapped coroutine and joins their debug states into one string. Current always returns 0,
 * so callers learn nothing from it and rely on MoveNext alone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public abstract class SkippableCoroutineCollection : IEnumerator, ISkippableCoroutineEnumerator
    {
        #region Constructors
        protected SkippableCoroutineCollection(params SkippableCoroutine[] coroutines)
        {
            // The params array is copied into a List so subclasses can append to it, as
            // SkippableCoroutineWaitForFirst does with its blocking coroutine.
            Coroutines = new List<SkippableCoroutine>(coroutines);
        }
        #endregion

        #region Properties
        protected List<SkippableCoroutine> Coroutines { get; set; }
        #endregion

        #region IEnumerator Implementation
        public virtual void Reset()
        {
            for (int i = 0; i < Coroutines.Count; i++)
            {
                Coroutines[i].Reset();
            }
        }

        public abstract bool MoveNext();

        public virtual object Current
        {
            get { return 0; }
        }
        #endregion

        #region ISkippableCoroutineEnumerator Implementation
        public virtual bool Skip()
        {
            for (int i = 0; i < Coroutines.Count; i++)
            {
                Coroutines[i].Skip();
            }
            // Returns true whatever the children's Skip calls return; their results are ignored.
            return true;
        }

        public virtual string GetDebugState()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < Coroutines.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(Coroutines[i].GetDebugState());
            }

            // The result is the shortened type name with the children's states in parentheses,
            // separated by ", ", for example a joiner of two children gives Name(stateA, stateB).
            return string.Format("{0}({1})", GetType().ShortenedName(), sb);
        }
        #endregion
    }
}
