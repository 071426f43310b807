// Stand-in for AOT.MonoPInvokeCallbackAttribute (Unity's marker for static methods that native code calls back).
// Nothing compiles ahead of time here; the attribute only records the delegate type.
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }
	}
}
