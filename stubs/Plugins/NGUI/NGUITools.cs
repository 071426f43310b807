// Stand-in for NGUI's helpers NGUITools, NGUIMath and BetterList (the NGUI UI library).
using UnityEngine;

public static class NGUITools
{
	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		var comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	/// <summary>A copy of the prefab under the parent, at the parent's origin with scale 1.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>The first T on the transform or above it.</summary>
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (; trans != null; trans = trans.parent)
		{
			var comp = trans.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIMath
{
	/// <summary>Where the pivot sits in a rectangle: (0, 0) bottom left to (1, 1) top right.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pivot)
	{
		switch (pivot)
		{
			case UIWidget.Pivot.TopLeft: return new Vector2(0f, 1f);
			case UIWidget.Pivot.Top: return new Vector2(0.5f, 1f);
			default: return new Vector2(0.5f, 0.5f);
		}
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	/// <summary>The box around the corners of the enabled widgets under content (all of them when considerInactive is set), in relativeTo's space; empty at the origin when there are none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		var box = new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		foreach (var w in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (var corner in w.worldCorners)
			{
				var p = relativeTo.InverseTransformPoint(corner);
				if (first) box = new Bounds(p, Vector3.zero);
				else box.Encapsulate(p);
				first = false;
			}
		}
		return box;
	}

	/// <summary>Moves from towards to: the distance left shrinks by the factor e^(-strength * deltaTime).</summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, 1f - (float)System.Math.Exp(-strength * deltaTime));
	}
}

/// <summary>A growable array whose buffer and size are read directly.</summary>
public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}
}
