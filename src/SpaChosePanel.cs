/*
 * Lets the player pick a spring. Start collects the SpaChoseItem components under choseGrid once
 * and subscribes to each item's choice event. Each time the OpenClosePanel starts opening, the
 * items are refilled with spring ids and the two ticket counts are refreshed. Picking an item
 * stores its id as HotSpringMgr.CurSpringId and closes this panel through Close(false).
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(OpenClosePanel))]
public class SpaChosePanel : MonoBehaviour 
{
	public UIGrid choseGrid;
	public UILabel labNormalNum;
	public UILabel labSpecialNum;
	
	List<SpaChoseItem> _spaChoseList;
	OpenClosePanel _openClosePanel;
	
	void Start()
	{
		if(null == choseGrid 
		   || null == labNormalNum 
		   || null == labSpecialNum)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("SpaChose component not bind!");
			}
		}
		
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStart;
		
		_spaChoseList = new List<SpaChoseItem>();
		// The list is filled once here, so the items found at Start are the only ones wired and
		// refilled later.
		choseGrid.GetComponentsInChildren<SpaChoseItem>(_spaChoseList);
		InitChoseItem();
	}
	
	void InitChoseItem()
	{
		for(int i=0;i<_spaChoseList.Count;i++)
		{
			SpaChoseItem item = _spaChoseList[i];
			item.OnChoseSpa += OnChoseSpa;
		}
	}
	
	void OnChoseSpa(int spaId)
	{
		Singleton<GameManager>.Instance.HotSpringMgr.CurSpringId = spaId;
		_openClosePanel.Close(false);
	}
	
	void Destroy()
	{
		if(null != _openClosePanel)
		{
			_openClosePanel.OnOpenStartEvent -= OnOpenStart;		
		}
	}
	
	void OnOpenStart(object param)
	{
		SetSpaData();
		UpdateSpaTicketsNum();
	}
	
	void UpdateSpaTicketsNum()
	{
		// Spring config ids 1 and 2 feed the normal and special labels.
		int count = GetTicketsNum(1);
		labNormalNum.text = count.ToString();
		
		count = GetTicketsNum(2);
		labSpecialNum.text = count.ToString();
	}
	
	/// <summary>
	/// Returns how many of the spring's ticket item the player holds, or 0 when the config is
	/// missing or the player has no such item.
	/// </summary>
	int GetTicketsNum(int springId)
	{
		SpringConfig config = Singleton<ConfigManager>.Instance.SpringConfig.GetConfigById(springId);
		if(null == config)
		{
			return 0;
		}
		
		ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;
		ItemInfo item = itemMgr.GetItemInfo(config.Ticket);
		int ticketsCount = null == item? 0 : item.ItemCount;
		return ticketsCount;
	}
	
	void SetSpaData()
	{
		List<SpringConfig> springConfigList = Singleton<ConfigManager>.Instance.SpringConfig.GetSpringList();
		if(_spaChoseList.Count != springConfigList.Count && Global.DEBUG)
		{
			Debug.LogWarning("SpaChose  prefab spaChose num can't match springConfigList length");
		}
		
		// Item i receives config i in list order, and a count mismatch only logs a warning in
		// debug builds.
		for(int i=0;i<_spaChoseList.Count;i++)
		{
			SpaChoseItem item = _spaChoseList[i];
			item.SetSpaInfo(springConfigList[i].Id);
		}
	}
}
