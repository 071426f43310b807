/*
 * Attribute that keeps the Type passed to its constructor in a private field with no accessor.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Attributes
{
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        private Type type;
        public MonoPInvokeCallbackAttribute(Type t)
        {
            type = t;
        }
    }
}
