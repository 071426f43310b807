// Stand-in for NGUI's EventDelegate (the NGUI UI library): an entry in a list such as UIButton.onClick that calls a
// callback when the list is run by Execute. A behaviour's method is kept as its target and name (which are copied, with
// the target, when the object is instantiated); any other callback is kept as it is.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;

	public EventDelegate(Callback call)
	{
		if (call != null && call.Target is MonoBehaviour target)
		{
			mTarget = target;
			mMethodName = call.Method.Name;
		}
		else mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	bool Calls(Callback call)
	{
		return mTarget != null ? ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name : Equals(mCallback, call);
	}

	/// <summary>Calls the callback, or the target's parameterless method of that name (of any visibility); an entry whose
	/// target is destroyed calls nothing.</summary>
	void Execute()
	{
		if (mTarget == null)
		{
			if (mCallback != null) mCallback();
			return;
		}
		for (var type = mTarget.GetType(); type != null; type = type.BaseType)
		{
			var method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method == null || method.ReturnType != typeof(void)) continue;
			((Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method))();
			return;
		}
	}

	/// <summary>Runs the entries in order; an entry may add or remove entries while the list runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			var entry = list[i];
			if (entry != null) entry.Execute();
			// When the entry removed itself, the next one has moved up to i.
			if (i < list.Count && list[i] == entry) ++i;
		}
	}

	/// <summary>Adds the callback unless the list already calls it; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		var entry = list.Find(e => e != null && e.Calls(callback));
		if (entry == null) list.Add(entry = new EventDelegate(callback));
		return entry;
	}

	/// <summary>Removes the callback's entry; false when the list did not call it.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		int i = list.FindIndex(e => e != null && e.Calls(callback));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}
}
