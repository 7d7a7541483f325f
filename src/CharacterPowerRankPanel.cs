/*
 * Drives the scrolling character power ranking list. UIWrapContent recycles a fixed set of row
 * objects, and the panel mirrors them in _rankItemList so that a wrapIndex can reach the row
 * component. When a row scrolls into view, OnInitializeItem reads the character id at realIndex in
 * CharacterListSortByPower and fills the row with ranking data or defaults. Opening the panel and
 * rank-update events both run UpdateRankInfo, which resizes or refreshes the rows and sets the
 * self-count notice. Updates that arrive while the panel is closed are dropped, because every open
 * refreshes everything.
 */
using UnityEngine;
using System.Collections.Generic;
using StringBuilder = System.Text.StringBuilder;

[RequireComponent(typeof (OpenClosePanel))]
public class CharacterPowerRankPanel : MonoBehaviour
{
	public UIWrapContent rankContent;
	public UIScrollView scrollView;
	public UILabel selfShowNoticeLab;

	/// <summary>
	/// RequireComponent guarantees that this OpenClosePanel exists on the same GameObject.
	/// </summary>
	private OpenClosePanel _openClose;
	/// <summary>
	/// This list is indexed by wrapIndex, so its order must match rankContent.ItemList.
	/// OnInitItemList rebuilds it and OnAddItem appends to it.
	/// </summary>
	private List<CharacterPowerRankItem> _rankItemList;
	
	void Awake()
	{
		if(rankContent == null
		   || scrollView == null
		   || selfShowNoticeLab == null)
		{
			if(Global.DEBUG)
				Debug.LogWarning("CharacterPowerRankPanel bind error");
			// On a missing binding Awake returns before it creates the list or subscribes to any
			// event, so the panel never reacts.
			return;
		}
		
		_rankItemList = new List<CharacterPowerRankItem>();
		
		_openClose = GetComponent<OpenClosePanel>();
		_openClose.OnOpenStartEvent += OnOpenStart;
		
		rankContent.onInitializeItem += OnInitializeItem;
		rankContent.OnInitItemList += OnInitItemList;
		rankContent.OnAddItemEvent += OnAddItem;
		
		GameManager dataMgr = Singleton<GameManager>.Instance;
		dataMgr.CharacterRankMgr.OnCharacterPowerRankUpdateEvent += OnCharacterPowerRankUpdate;
	}
	
	void OnDestroy()
	{
		GameManager dataMgr = Singleton<GameManager>.Instance;
		if(dataMgr != null)
		{
			dataMgr.CharacterRankMgr.OnCharacterPowerRankUpdateEvent -= OnCharacterPowerRankUpdate;
		}
		
		if(rankContent != null)
		{
			rankContent.onInitializeItem -= OnInitializeItem;
			rankContent.OnInitItemList -= OnInitItemList;
			rankContent.OnAddItemEvent -= OnAddItem;
		}
	}
	
	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Rows are not filled while the panel is closed; OnOpenStart refreshes all of them on the
		// next open.
		if(!_openClose.IsOpened)
			return;
		
		CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
		CharacterFightingRankBean info = mgr.GetCharacterPowerRankingInfo( mgr.CharacterListSortByPower[realIndex] );
		
		// A null info means the character has no ranking entry, so the row shows defaults for that
		// character id.
		if(info != null)
			_rankItemList[wrapIndex].UpdateRankInfo(info);
		else
			_rankItemList[wrapIndex].DefaultRankInfo( mgr.CharacterListSortByPower[realIndex] );
	}

	void OnInitItemList()
	{
		_rankItemList.Clear();
		
		List<Transform> itemList = rankContent.ItemList;
		for(int i = 0; i < itemList.Count; ++i)
		{
			Transform item = itemList[i];
			CharacterPowerRankItem powerRankItem = item.GetComponent<CharacterPowerRankItem>();
			_rankItemList.Add(powerRankItem);
		}
	}

	void OnAddItem(Transform item)
	{
		CharacterPowerRankItem powerRankItem = item.GetComponent<CharacterPowerRankItem>();
		_rankItemList.Add(powerRankItem);
	}
	
	void OnOpenStart(object param)
	{
		UpdateRankInfo();
		// Resetting after the refresh returns the scroll view to its start position for the new
		// data.
		scrollView.ResetPosition();
	}
	
	void OnCharacterPowerRankUpdate()
	{
		if(!_openClose.IsOpened)
			return;
		UpdateRankInfo();
	}
	
	void UpdateRankInfo()
	{
		CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
		
		int count = mgr.CharacterListSortByPower.Count;
		// When the row count is unchanged, ForceUpdateItemList redraws the visible rows; otherwise
		// assigning MaxIndex resizes the list. For example, 12 characters give MaxIndex 11.
		if(rankContent.MaxIndex == count - 1)
		{
			rankContent.ForceUpdateItemList();
		}
		else
		{
			rankContent.MaxIndex = count - 1;
		}
		
		int selfCountInList = mgr.SelfCountInCharacterPowerRankList;
		// A count of zero or less selects string 6913, which is formatted with no argument.
		if (selfCountInList > 0)
		{
			selfShowNoticeLab.text = string.Format(LanUtil.GetLanStr(6912), selfCountInList);
		}
		else
		{
			selfShowNoticeLab.text = string.Format(LanUtil.GetLanStr(6913));
		}
	}
}
