/*
 * Lists the player's defense history in a UIGrid, using a pool of ArenaDefendItem rows cloned from
 * a template that also serves as the first pooled row. On open, or when ArenaMgr reports new
 * history, the pool grows as needed, rows are filled and named, unused rows are hidden and the
 * grid is repositioned. A separate time event only refreshes the times on rows that already exist.
 * Closing clears the unread-defense flag.
 */
using UnityEngine;
using System.Collections.Generic;


public class ArenaRecordPanel : MonoBehaviour 
{
	public UIGrid grid;
	/// <summary>
	/// The template stays pooled as entry 0 and starts hidden.
	/// </summary>
	public ArenaDefendItem templet;
	public UILabel noRecordLabel;
	private OpenClosePanel _openClosePanel;
	List<ArenaDefendItem> _defendInfoList = new List<ArenaDefendItem>();
	
	void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		ArenaMgr arenaMgr = Singleton<GameManager>.Instance.ArenaMgr;
		if(arenaMgr != null)
		{
			arenaMgr.OnArenaDefendsChanged += OnArenaDefendsChange;
			arenaMgr.OnArenaDefendTimeUpdateEvent += OnArenaDefendTimeUpdate;
		}
		_defendInfoList.Add(templet);
		templet.gameObject.SetActive(false);
	}
	
	void OnPanelStartOpen(object param)
	{
		OnArenaDefendsChange();
	}
	
	void OnArenaDefendsChange()
	{
		ArenaMgr arenaMgr = Singleton<GameManager>.Instance.ArenaMgr;
		if(arenaMgr == null)
			return ;
		List<ArenaDefendInfo> infoList = arenaMgr.DefendHistory;
		// A null history leaves the current rows untouched.
		if(infoList == null)
			return ;
		if(infoList.Count == 0)
		{
			noRecordLabel.gameObject.SetActive(true);
		}
		else
		{
			noRecordLabel.gameObject.SetActive(false);
		}
		
		int i = 0;
		//将需显示的防守记录和已经创建好的比较，长度不够，新创建，超长，先隐藏
		for(i = 0; i < infoList.Count; i++)
		{
			ArenaDefendItem item;
			if(i < _defendInfoList.Count)
			{
				item = _defendInfoList[i];
			}
			else
			{
				// Clones are parented to the grid with position and scale reset so the grid can
				// lay them out.
				item = (GameObject.Instantiate(templet) as ArenaDefendItem);
				item.transform.parent = grid.transform;
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;
				_defendInfoList.Add(item);
			}
		}
		
		i = 0;
		for(; i < _defendInfoList.Count; i++)
		{
			ArenaDefendItem item = _defendInfoList[i];
			if(i < infoList.Count)
			{
				item.gameObject.SetActive(true);
				// Pads each name to the width of the count, so 12 records are named 00 to 11 and
				// sort alphabetically in index order.
				item.name = i.ToString().PadLeft(infoList.Count.ToString().Length, '0');
				item.InitArenaDefendItem(infoList[i]);
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
		
		if(i < _defendInfoList.Count)
		{
			for(int j = i; j < _defendInfoList.Count; j++)
			{
				_defendInfoList[j].gameObject.SetActive(false);
			}
		}
		
		// Reposition runs after rows are shown or hidden so the layout matches the rows now
		// active.
		grid.Reposition();
	}
	
	void OnDestroy()
	{
		if(_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		GameManager gameManager = Singleton<GameManager>.Instance;
		if(gameManager != null)
		{
			gameManager.ArenaMgr.OnArenaDefendsChanged -= OnArenaDefendsChange;
			gameManager.ArenaMgr.OnArenaDefendTimeUpdateEvent -= OnArenaDefendTimeUpdate;
		}
	}
	
	void OnArenaDefendTimeUpdate()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		ArenaMgr arenaMgr = Singleton<GameManager>.Instance.ArenaMgr;
		List<ArenaDefendInfo> infoList = arenaMgr.DefendHistory;
		if(infoList == null)
			return ;
		// Only rows already in the pool are updated; the list length is changed only by
		// OnArenaDefendsChange.
		for(int i = 0; i < infoList.Count; i++)
		{
			if(i < _defendInfoList.Count)
			{
				ArenaDefendItem item = _defendInfoList[i];
				item.UpdateDefendTime(infoList[i]);
			}
		}
	}
	
	/// <summary>
	/// The unread flag is cleared before the panel closes.
	/// </summary>
	public void OnCloseSelf()
	{
		//设置无新挑战未读标志
		Singleton<GameManager>.Instance.ArenaMgr.ClearHasNewDefendInfoFlag();
		Singleton<UIManager>.Instance.ClosePanel(PanelType.ArenaRecordPanel, false);
		
	}
}
