// Stand-in of the NGUI UI library (not NGUI): UIGrid and UITable, which place their children in cells (sorted as asked) when Reposition runs.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Inactive children take no cell.</summary>
	public bool hideInactive = true;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update() { if (mReposition) Reposition(); }

	/// <summary>The children that take cells, in sorting order.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		var list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) Sort(list, onCustomSort);
		return list;
	}

	/// <summary>Stable sort: equal children keep their hierarchy order.</summary>
	internal static void Sort(List<Transform> list, System.Comparison<Transform> cmp)
	{
		// NGUI sorts these lists with List.Sort, which is not stable, so equal children can come
		// out in any order. This insertion sort keeps them in hierarchy order.
		for (int i = 1; i < list.Count; ++i)
		{
			Transform item = list[i];
			int j = i - 1;
			while (j >= 0 && cmp(list[j], item) > 0) { list[j + 1] = list[j]; --j; }
			list[j + 1] = item;
		}
	}

	[System.Obsolete("Parent the child and call Reposition")]
	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	/// <summary>Places the children row by row (or column by column), maxPerLine to a line, cellWidth by cellHeight each, then moves the block to the pivot.</summary>
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
		{
			int p = (int)pivot;
			float w = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
			float h = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
			var shift = new Vector3(-(p % 3) * 0.5f * w, (p / 3) * 0.5f * h, 0f);
			foreach (Transform t in list) t.localPosition += shift;
		}
	}
}

public class UITable : UIWidgetContainer
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	/// <summary>Cells per row; 0 puts every child in one row.</summary>
	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start() { Reposition(); }

	protected virtual void LateUpdate() { if (mReposition) Reposition(); }

	/// <summary>Places the children in rows and columns sized by their widgets' bounds, starting at the top-left.</summary>
	public virtual void Reposition()
	{
		mReposition = false;
		Transform root = transform;
		var list = new List<Transform>();
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform c = root.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) UIGrid.Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) UIGrid.Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) UIGrid.Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) UIGrid.Sort(list, onCustomSort);

		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		var mins = new Vector3[list.Count];
		var maxs = new Vector3[list.Count];
		var colW = new float[cols];
		var rowH = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; ++i)
		{
			NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i], out mins[i], out maxs[i]);
			colW[i % cols] = Mathf.Max(colW[i % cols], maxs[i].x - mins[i].x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], maxs[i].y - mins[i].y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
			{
				int i = r * cols + c;
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x - mins[i].x;
				pos.y = direction == Direction.Down ? -(y + padding.y) - maxs[i].y : y + padding.y - mins[i].y;
				list[i].localPosition = pos;
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
	}
}
