// Stand-in for NGUI's EventDelegate (the NGUI UI library): a callback, or a target behaviour and the name of its
// method, kept in lists such as UIButton.onClick and run by Execute.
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

	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] bool mRawDelegate = false;

	public EventDelegate() { }

	public EventDelegate(Callback call) { Set(call); }

	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public bool isValid
	{
		get { return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	void Set(Callback call)
	{
		mCachedCallback = call;
		if (call != null && call.Target is MonoBehaviour)
		{
			mTarget = (MonoBehaviour)call.Target;
			mMethodName = call.Method.Name;
			mRawDelegate = false;
		}
		else
		{
			mTarget = null;
			mMethodName = null;
			mRawDelegate = call != null;
		}
	}

	void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCachedCallback = null;
		mRawDelegate = false;
	}

	/// <summary>Finds the target's method by name (any visibility, no parameters), as NGUI does for a serialized entry.</summary>
	Callback Get()
	{
		if (mRawDelegate) return mCachedCallback;
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		if (mCachedCallback == null || !ReferenceEquals(mCachedCallback.Target, mTarget) || mCachedCallback.Method.Name != mMethodName)
		{
			mCachedCallback = null;
			for (var type = mTarget.GetType(); type != null && mCachedCallback == null; type = type.BaseType)
			{
				var method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null && method.ReturnType == typeof(void))
				{
					mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method);
				}
			}
		}
		return mCachedCallback;
	}

	/// <summary>Runs the callback; false when there is nothing to call.</summary>
	public bool Execute()
	{
		var call = Get();
		if (call == null) return false;
		call();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		var callback = obj as Callback;
		if (callback != null)
		{
			if (callback.Equals(mCachedCallback)) return true;
			return ReferenceEquals(mTarget, callback.Target) && mTarget != null && string.Equals(mMethodName, callback.Method.Name);
		}
		var del = obj as EventDelegate;
		if (del != null) return ReferenceEquals(mTarget, del.mTarget) && string.Equals(mMethodName, del.mMethodName) && (!mRawDelegate || Equals(mCachedCallback, del.mCachedCallback));
		return false;
	}

	public override int GetHashCode()
	{
		return mMethodName != null ? mMethodName.GetHashCode() : 0;
	}

	/// <summary>Runs every entry; one-shot entries are removed once run. The list may change while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			var del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	/// <summary>Adds the callback unless the list already holds it; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (var existing in list)
		{
			if (existing != null && existing.Equals(callback)) return existing;
		}
		var del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			var del = list[i];
			if (del != null && del.Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
