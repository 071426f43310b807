/*
 * A dictionary of integer counts whose Increment adds to a key, starting missing keys at 0.
 */
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{

    public class DictionaryCounter<T> : Dictionary<T, int>
    {
        public void Increment(T key, int value = 1)
        {
            this.Increase(key, value);
        }
    }
}
