// Stand-in of the NGUI UI library (not NGUI): UIWrapContent with the project's list API (MaxIndex, ItemList, OnInitItemList, OnAddItemEvent, ForceUpdateItemList); a few recycled rows show the entries that the scroll position brings into view.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	/// <summary>Distance between rows (pixels).</summary>
	public int itemSize = 100;
	/// <summary>Called for each row that shows an entry: the row, its index in ItemList, and the entry's index.</summary>
	public OnInitializeItem onInitializeItem;

	/// <summary>Project addition: the rows were collected again into ItemList.</summary>
	public event System.Action OnInitItemList;
	/// <summary>Project addition: a row was added (a copy of the first row) because more are needed.</summary>
	public event System.Action<Transform> OnAddItemEvent;

	readonly List<Transform> mChildren = new List<Transform>();
	int mMaxIndex = -1;
	int mRows;
	int mFirst = -1;
	bool mInit;
	UIPanel mPanel;
	UIScrollView mScroll;

	/// <summary>Project addition: the recycled rows, in wrap-index order.</summary>
	public List<Transform> ItemList { get { Init(); return mChildren; } }

	/// <summary>Project addition: index of the last entry (-1: none); setting a new value fills the rows again.</summary>
	public int MaxIndex
	{
		get { return mMaxIndex; }
		set { if (mMaxIndex != value) { mMaxIndex = value; ForceUpdateItemList(); } }
	}

	bool horizontal { get { return mScroll != null && mScroll.movement == UIScrollView.Movement.Horizontal; } }

	void Start() { Init(); }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		mPanel = mScroll != null ? mScroll.panel : NGUITools.FindInParents<UIPanel>(gameObject);
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i) mChildren.Add(t.GetChild(i));
		if (OnInitItemList != null) OnInitItemList();
	}

	/// <summary>Project addition: makes as many rows as the view needs (adding copies of the first row), hides the rest and fills them all again.</summary>
	public void ForceUpdateItemList()
	{
		Init();
		int count = mMaxIndex + 1;
		int rows = mChildren.Count;
		if (mPanel != null && mPanel.hasClipping && itemSize > 0)
			rows = Mathf.Max(rows, Mathf.CeilToInt((horizontal ? mPanel.baseClipRegion.z : mPanel.baseClipRegion.w) / itemSize) + 1);
		mRows = Mathf.Clamp(count, 0, rows);
		while (mChildren.Count < mRows && mChildren.Count > 0)
		{
			Transform row = NGUITools.AddChild(gameObject, mChildren[0].gameObject).transform;
			row.name = mChildren[0].name + mChildren.Count;
			mChildren.Add(row);
			if (OnAddItemEvent != null) OnAddItemEvent(row);
		}
		mRows = Mathf.Min(mRows, mChildren.Count);
		for (int i = 0; i < mChildren.Count; ++i) mChildren[i].gameObject.SetActive(i < mRows);
		UpdateItems(true);
	}

	/// <summary>Widens content bounds (in relativeTo's space) to the whole list, first to last entry, so scroll views measure every entry and not only the rows in use.</summary>
	internal void ExtendBounds(Transform relativeTo, ref Vector3 min, ref Vector3 max)
	{
		Vector3 rmin, rmax;
		if (mRows <= 0 || !NGUIMath.CalculateRelativeWidgetBounds(mChildren[0], mChildren[0], out rmin, out rmax)) return;
		foreach (int real in new[] { 0, mMaxIndex })
		{
			Vector3 pos = horizontal ? new Vector3(real * itemSize, 0f, 0f) : new Vector3(0f, -real * itemSize, 0f);
			foreach (Vector3 corner in new[] { rmin, rmax })
			{
				Vector3 p = relativeTo.InverseTransformPoint(transform.TransformPoint(pos + corner));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
	}

	void Update() { if (mInit && mRows > 0) UpdateItems(false); }

	/// <summary>Puts the rows at the entries the scroll position has reached and hands each to onInitializeItem.</summary>
	void UpdateItems(bool force)
	{
		if (mRows <= 0) return;
		// The view's top (left) edge in this object's space; entry r sits at -r * itemSize (r * itemSize).
		float edge = 0f;
		if (mPanel != null)
		{
			Vector4 c = mPanel.finalClipRegion;
			Vector3 p = transform.InverseTransformPoint(mPanel.cachedTransform.TransformPoint(new Vector3(c.x - c.z * 0.5f, c.y + c.w * 0.5f, 0f)));
			edge = horizontal ? p.x : -p.y;
		}
		int first = itemSize > 0 ? Mathf.FloorToInt(edge / itemSize + 0.5f) : 0;
		first = Mathf.Clamp(first, 0, Mathf.Max(0, mMaxIndex + 1 - mRows));
		if (!force && first == mFirst) return;
		mFirst = first;
		for (int real = first; real < first + mRows; ++real)
		{
			int wrap = real % mRows;
			Transform row = mChildren[wrap];
			row.localPosition = horizontal ? new Vector3(real * itemSize, 0f, 0f) : new Vector3(0f, -real * itemSize, 0f);
			if (onInitializeItem != null) onInitializeItem(row.gameObject, wrap, real);
		}
	}
}
