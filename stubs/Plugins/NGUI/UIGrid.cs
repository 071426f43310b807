// Stand-in for NGUI's UIGrid and UITable (the NGUI UI library). Both place their child transforms in rows from the
// top left, going right and then down: the grid in cells of one size, the table in cells as wide as the widest child
// of their column and as high as the highest child of their row. They do it on Reposition, on their first frame and
// on the frame after repositionNow is set.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

	public enum Arrangement { Horizontal }

	public enum Sorting { None, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	/// <summary>Cells to a row; 0 puts every child in one row.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 100f;
	public float cellHeight = 100f;
	public bool hideInactive = false;
	/// <summary>Kept for the callers; children are placed at once.</summary>
	public float smoothTweenStrength = 0f;

	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	bool mReposition;

	public bool repositionNow
	{
		set { if (value) mReposition = true; }
	}

	/// <summary>The children to place (only the active ones when hideInactive is set), sorted when sorting is Custom.</summary>
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
		{
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public Transform GetChild(int index)
	{
		var list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public int GetIndex(Transform trans)
	{
		return GetChildList().IndexOf(trans);
	}

	/// <summary>Makes the transform a child and places the children again.</summary>
	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Place(GetChildList());
	}

	/// <summary>Places the other children again without this one (it stays a child until it is moved or destroyed).</summary>
	public bool RemoveChild(Transform t)
	{
		var list = GetChildList();
		if (!list.Remove(t)) return false;
		Place(list);
		return true;
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	public void Reposition()
	{
		Place(GetChildList());
		if (onReposition != null) onReposition();
	}

	/// <summary>The n-th child goes to column n % maxPerLine, row n / maxPerLine.</summary>
	void Place(List<Transform> list)
	{
		mReposition = false;
		for (int i = 0; i < list.Count; ++i)
		{
			int column = maxPerLine > 0 ? i % maxPerLine : i;
			int row = maxPerLine > 0 ? i / maxPerLine : 0;
			list[i].localPosition = new Vector3(column * cellWidth, -row * cellHeight, list[i].localPosition.z);
		}
	}
}

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();

	public enum Sorting { None, Alphabetic, Custom }

	/// <summary>Children to a row; 0 puts every child in one row.</summary>
	public int columns = 0;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	/// <summary>Space kept on each side of every child.</summary>
	public Vector2 padding = Vector2.zero;

	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	bool mReposition;

	public bool repositionNow
	{
		set { if (value) mReposition = true; }
	}

	/// <summary>The children to place (only the active ones when hideInactive is set), in sorting order.</summary>
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
		{
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	/// <summary>Puts each child's box (its widgets, scaled) at the top left of its cell, inside the padding.</summary>
	public void Reposition()
	{
		mReposition = false;
		var list = GetChildList();
		int perRow = columns > 0 ? columns : Math.Max(1, list.Count);
		var boxes = new Bounds[list.Count];
		var columnWidth = new float[perRow];
		var rowHeight = new float[(list.Count + perRow - 1) / perRow];
		for (int i = 0; i < list.Count; ++i)
		{
			var b = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i], !hideInactive);
			boxes[i] = new Bounds(Vector3.Scale(b.center, list[i].localScale), Vector3.Scale(b.size, list[i].localScale));
			columnWidth[i % perRow] = Mathf.Max(columnWidth[i % perRow], boxes[i].size.x);
			rowHeight[i / perRow] = Mathf.Max(rowHeight[i / perRow], boxes[i].size.y);
		}

		float x = 0f;
		float y = 0f;
		for (int i = 0; i < list.Count; ++i)
		{
			int column = i % perRow;
			if (column == 0 && i > 0)
			{
				x = 0f;
				y += rowHeight[i / perRow - 1] + 2f * padding.y;
			}
			list[i].localPosition = new Vector3(x + padding.x - boxes[i].min.x, -y - padding.y - boxes[i].max.y, list[i].localPosition.z);
			x += columnWidth[column] + 2f * padding.x;
		}
		if (onReposition != null) onReposition();
	}
}
