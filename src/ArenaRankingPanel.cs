/*
 * Shows the arena ranking list in an AdvancedListContent. The list is rebuilt in full when the
 * panel opens, and single rows are updated when ArenaMgr reports a rank change while the panel is
 * open.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(OpenClosePanel))]
public class ArenaRankingPanel : MonoBehaviour 
{
	private OpenClosePanel _openClosePanel;
	public AdvancedListContent rankList;
	/// <summary>
	/// Reused object list that feeds SetData, refilled from RankList on each full rebuild.
	/// </summary>
	private List<object> _arenaDataList = new List<object>();	
	
	void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		ArenaMgr arenaMgr = Singleton<GameManager>.Instance.ArenaMgr;
		arenaMgr.OnArenaRankChanged += OnArenaRankChange;
	}
	
	void OnDestroy()
	{
		if(_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		
		GameManager gameManager = GameManager.Instance;
		if(gameManager != null)
		{
			gameManager.ArenaMgr.OnArenaRankChanged -= OnArenaRankChange;
		}
		
	}
	
	void OnPanelStartOpen(object param)
	{
		OnArenaRankChange(-1);
	}
	
	void OnArenaRankChange(int index)
	{
		// Changes that arrive while the panel is closed are skipped and picked up by the next
		// open.
		if(!_openClosePanel.IsOpened)
			return ;
		
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		List<ArenaRankingBean> rankingBeans = arenaMgr.RankList;
		
		// An index of 0 or less rebuilds everything, and open passes -1. A positive index is
		// 1-based, so 3 updates list row 2 from RankList[2].
		if(index <= 0)
		{
			_arenaDataList.Clear();
			for(int i = 0; i < rankingBeans.Count; i++)
			{
				_arenaDataList.Add(rankingBeans[i]);
			}
			rankList.SetData(_arenaDataList);
		}
		else
		{
			rankList.SetData(index - 1, rankingBeans[index -1] );
		}
		
	}
	
  
	
	/// <summary>
	/// 关闭自己
	/// </summary>
	public void OnCloseSelf()
	{
		Singleton<UIManager>.Instance.ClosePanel(PanelType.ArenaRankingPanel, false);
	}
}
