using System.Collections;
using System.Reflection;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class UnskippableWaitForSeconds : IEnumerator
    {
        /// <summary>
        /// Reads WaitForSeconds's non-public m_Seconds field by reflection, so an existing Unity
        /// WaitForSeconds can be turned into a wait that counts time itself.
        /// </summary>
        private static readonly FieldInfo SecondsFieldInfo = typeof(WaitForSeconds).GetField("m_Seconds", BindingFlags.NonPublic | BindingFlags.Instance);

        #region Constructors
        public UnskippableWaitForSeconds(WaitForSeconds wfs)
        {
            // The reflected value is read once at construction and unboxed to float.
            Seconds = (float)SecondsFieldInfo.GetValue(wfs);
        }

        public UnskippableWaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
        #endregion

        #region Properties
        protected float Seconds { get; private set; }
        protected float Elapsed { get; set; }
        #endregion

        #region IEnumerator Implementation
        /// <summary>
        /// Elapsed is tested before Time.deltaTime is added, so at least one true step always
        /// happens, even for 0 seconds. For Seconds = 1 and deltaTime 0.4, Elapsed goes 0, 0.4, 0.8
        /// with true results, then 1.2 gives false.
        /// </summary>
        public bool MoveNext()
        {
            bool moveNext = Elapsed <= Seconds;
            Elapsed += Time.deltaTime;
            return moveNext;
        }

        public void Reset()
        {
            Elapsed = 0f;
        }

        public object Current
        {
            // The remaining time, which becomes negative once Elapsed passes Seconds.
            get { return Seconds - Elapsed; }
        }
        #endregion
    }
}
