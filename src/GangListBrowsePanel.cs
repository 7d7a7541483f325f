/*
 * Pages through the gang list held by GangJoinMgr. The panel does not load data itself: opening it
 * and the page buttons only change CurSyncIndex, and the view redraws when OnGangListUpdateEvent
 * fires. A UIWrapContent reuses a small pool of rows. This class keeps the GangSimpleInfoItem
 * components of those rows in wrap-index order and fills a pooled row from GangList by its real
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GangListBrowsePanel : MonoBehaviour {

	public UIScrollView scrollView;
	public GameObject nothingObj;
    public GameObject contentObj;
	public UIWrapContent wrapContent;
	public UIButton nextPageBtn;
	public UIButton previewPageBtn;
	public UILabel pageLab;
	public UIButton backBtn;

	private UIPlayTween prePageTween;
	private UIPlayTween nextPageTween;
	private OpenClosePanel _openClose;

	/// <summary>
	/// Kept in the same order as wrapContent.ItemList, so a wrapIndex indexes it directly.
	/// </summary>
	private List<GangSimpleInfoItem> _gangSimpleInfoItemList = new List<GangSimpleInfoItem>();

	void Awake()
	{
		if(scrollView == null || wrapContent == null || nextPageBtn == null || previewPageBtn == null 
			|| pageLab == null || backBtn == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("GangListBrowserPanel bind error");
			}
			
			return;
		}

		_openClose = GetComponent<OpenClosePanel>();

		prePageTween = previewPageBtn.GetComponent<UIPlayTween>();
		nextPageTween = nextPageBtn.GetComponent<UIPlayTween>();

		EventDelegate.Add(previewPageBtn.onClick, OnPreviewPage);
		EventDelegate.Add(nextPageBtn.onClick, OnNextPage);
		EventDelegate.Add(backBtn.onClick, OnBack);

		wrapContent.onInitializeItem += OnInitializeItem;
		wrapContent.OnInitItemList += OnInitItemList;
		wrapContent.OnAddItemEvent += OnAddItem;

		_openClose.OnOpenStartEvent += OnPanelStartOpen;
		
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		gangMgr.GangJoinMgr.OnGangListUpdateEvent += OnGangListUpdate;
	}

	void OnDestroy()
	{
		if(wrapContent != null)
		{
			wrapContent.onInitializeItem -= OnInitializeItem;
			wrapContent.OnInitItemList -= OnInitItemList;
			wrapContent.OnAddItemEvent -= OnAddItem;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		if(gameMgr)
		{
			gameMgr.GangMgr.GangJoinMgr.OnGangListUpdateEvent -= OnGangListUpdate;
		}
	}

	void OnPanelStartOpen(object param)
	{
		// Both views stay hidden until the first list update arrives.
		contentObj.SetActive(false);
		nothingObj.SetActive(false);

		// Each open starts from the first page.
		Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.CurSyncIndex = 0;
	}


	void OnInitializeItem(GameObject go,int wrapIndex,int realIndex)
	{
		if(!_openClose.IsOpened)
		{
			return;
		}

		// realIndex stays within GangList because OnGangListUpdate keeps MaxIndex at Count - 1.
		_gangSimpleInfoItemList[wrapIndex].UpdateGangInfo(Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.GangList[realIndex]);
	}

	void OnInitItemList()
	{
		// Rebuilt from scratch each time the wrap content reinitialises its pool.
		_gangSimpleInfoItemList.Clear();
		List<Transform> itemList = wrapContent.ItemList;
		for(int i=0;i<itemList.Count;i++)
		{
			Transform item = itemList[i];
			GangSimpleInfoItem gangSimpleInfoItem = item.GetComponent<GangSimpleInfoItem>();
			_gangSimpleInfoItemList.Add(gangSimpleInfoItem);
		}
	}

	void OnAddItem(Transform item)
	{
		GangSimpleInfoItem gangSimpleInfoItem = item.GetComponent<GangSimpleInfoItem>();
		_gangSimpleInfoItemList.Add(gangSimpleInfoItem);
	}

	void OnGangListUpdate()
	{
		GangJoinMgr gangJoinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
		List<GangInfo> gangList = gangJoinMgr.GangList;
		if(gangList.Count == 0)
		{
			nothingObj.SetActive(true);
			contentObj.SetActive(false);
		}else
		{
			nothingObj.SetActive(false);
			contentObj.SetActive(true);
			// If the count is unchanged (for example 10 gangs with MaxIndex already 9), the rows
			// are refreshed with ForceUpdateItemList; otherwise only the new MaxIndex is assigned.
			if(wrapContent.MaxIndex == gangList.Count-1)
			{
				wrapContent.ForceUpdateItemList();
			}else
			{
				wrapContent.MaxIndex = gangList.Count - 1;
			}
			
		}

		scrollView.ResetPosition();

		// The page number shown starts at 1: a CurSyncIndex of 0 displays page 1.
		pageLab.text = string.Format(LanUtil.GetLanStr(4691), gangJoinMgr.CurSyncIndex + 1);

		// Next page is offered only while unsynced gangs remain, and previous page only after the
		// first page.
		int left = gangJoinMgr.LeftUnsyncedGangCount;
		if(left >0)
		{
			nextPageBtn.gameObject.SetActive(true);
			nextPageTween.PlayForward();
		}else
		{
			nextPageBtn.gameObject.SetActive(false);
		}

		if(gangJoinMgr.CurSyncIndex > 0)
		{
			previewPageBtn.gameObject.SetActive(true);
			prePageTween.PlayForward();
		}else
		{
			previewPageBtn.gameObject.SetActive(false);
		}
	}
	
	void OnPreviewPage()
	{
		GangJoinMgr gangJoinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
		gangJoinMgr.CurSyncIndex --;
	}

	void OnNextPage()
	{
		GangJoinMgr gangJoinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
		gangJoinMgr.CurSyncIndex ++;
	}

	void OnBack()
	{
		_openClose.Close();
	}
}
