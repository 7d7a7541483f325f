/*
 * Debug panel that shows the main player's account fields and a scrollable list of owned items,
 * and it survives scene loads. Any of five network responses only marks the panel dirty. The next
 * FixedUpdate then rebuilds the info text and the item list once and clears the mark, so several
 * messages arriving between physics steps cause a single refresh. The panel is hidden by shrinking
 * it to a tenth of its size and moving it up, and shown by restoring full scale at the origin,
 * rather than by deactivating it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainPlayerInfo2Test : MonoBehaviour
{
	public UILabel _playerInfos;
	public UILabel _itemNum;
	public GameObject _itemTemplet;
	public UIGrid _scrollViewGrid;
	private List<GameObject> _itemGameObjectTempList;
	
	private bool bInit;
	/// <summary>
	/// True means there is nothing to redraw. ResPropertyChange sets it false and FixedUpdate
	/// resets it after refreshing, so the first refresh waits for a message.
	/// </summary>
	private bool _bRestPanel = true;
	
	// Use this for initialization
	void Awake()
	{
		// The object is kept alive across scenes, so these handlers stay subscribed until it is
		// destroyed.
		DontDestroyOnLoad(this.gameObject);
		var protocol = UnityNetWork.Instance.Protocol;
		protocol.OnResPlayerBaseInfoMessage += ResPropertyChange;
		protocol.OnResPlayerAttrChangeMessage += ResPropertyChange;
		protocol.OnResUnLockCharacterMessage += ResPropertyChange;
		protocol.OnResSingleItemInfoMessage += ResPropertyChange;
		protocol.OnResItemInfoMessage += ResPropertyChange;
		if (!bInit)
		{
			// Starts collapsed, at one tenth scale and shifted up by 265 units, the same state
			// OnCloseMainPlayerInfoPanle sets.
			transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			transform.localPosition = new Vector3(0, 265, 0);
		}
		bInit = true;
	}
	
	void OnDestroy()
	{
		var net = UnityNetWork.Instance;
		var protocol = net.Protocol;
		protocol.OnResPlayerBaseInfoMessage -= ResPropertyChange;
		protocol.OnResPlayerAttrChangeMessage -= ResPropertyChange;
		protocol.OnResUnLockCharacterMessage -= ResPropertyChange;
		protocol.OnResSingleItemInfoMessage -= ResPropertyChange;
		protocol.OnResItemInfoMessage -= ResPropertyChange;
	}
	
	/// <summary>
	/// The message content is ignored; every subscribed response only marks the panel dirty.
	/// </summary>
	void ResPropertyChange(Message msg)
	{
		if (_bRestPanel)
		{
			_bRestPanel = false;
		}
	}
	
	void FixedUpdate()
	{
		if (!_bRestPanel)
		{
			RefreshMainPlayerInfo();
			RefreshPropScrollView();
			_bRestPanel = true;
		}
	}
	
	public void OnCloseMainPlayerInfoPanle()
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		transform.localPosition = new Vector3(0, 265, 0);
	}
	
	public void ShowMainPlayerInfoPanel()
	{
		transform.localScale = new Vector3(1f, 1f, 1f);
		transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Builds one string using NGUI [rrggbb]...[-] colour tags, with one line per player field.
	/// Both labels must be bound or nothing is updated.
	/// </summary>
	private void RefreshMainPlayerInfo()
	{
		if (_playerInfos != null && _itemNum != null)
		{
			var playerInfo = GameManager.Instance.MainPlayer.PlayerInfo;
			if (playerInfo == null)
			{
				if (Global.DEBUG)
				{
					Debug.LogWarning("mainPlayer is null");
				}
				return;
			}
			var playerInfos = "[ff0000]账号id : " + playerInfo.AccountId;
			playerInfos += "[-]\n[951500]玩家id  : " + playerInfo.PlayerId;
			playerInfos += "[-]\n[852500]服务器id  : " + playerInfo.ServerId;
			playerInfos += "[-]\n[753500]玩家名字  : " + playerInfo.PlayerName;
			playerInfos += "[-]\n[654500]玩家等级  : " + playerInfo.PlayerLevel;
			playerInfos += "[-]\n[555500]VIP等级  : " + playerInfo.VipLevel;
			playerInfos += "[-]\n[456500]经验  : " + playerInfo.Exp;
			playerInfos += "[-]\n[357500]体力  : " + playerInfo.Health;
			playerInfos += "[-]\n[258500]金钱  : " + playerInfo.Gold;
			playerInfos += "[-]\n[009595]魂玉  : " + playerInfo.Soul;
			playerInfos += "[-]\n[008585]通关星级总数  : " + playerInfo.Star;
			_playerInfos.text = playerInfos;
			_itemNum.text = "道具数量 ： " + GameManager.Instance.ItemMgr.ItemList.Count;
		}
	}
	
	/// <summary>
	/// Keeps a pool of rows cloned from _itemTemplet under the grid. On the first call it creates
	/// one row per item. Later calls hide surplus rows or clone missing ones, then fill the first
	/// Count rows. For example, with 5 pooled rows and 3 items, rows 3 and 4 are deactivated and
	/// rows 0 to 2 are refilled.
	/// </summary>
	private void RefreshPropScrollView()
	{
		var itemList = GameManager.Instance.ItemMgr.ItemList;
		if (itemList == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("itemList is null");
			}
			return;
		}
		var length = itemList.Count;
		
		if (_itemGameObjectTempList == null)
		{
			_itemGameObjectTempList = new List<GameObject>();
			for (int i = 1; i <= length; ++i)
			{
				var itemGameObject = Instantiate(_itemTemplet) as GameObject;
				if (itemGameObject != null)
				{
					itemGameObject.name = "boxItem" + i;
					itemGameObject.transform.parent = _scrollViewGrid.transform;
					itemGameObject.transform.localScale = Vector3.one;
					itemGameObject.SetActive(true);
				}
				// The slot is added even if instantiation gave null, which keeps pool indexes
				// aligned with item indexes; the fill loop skips null slots.
				_itemGameObjectTempList.Add(itemGameObject);
			}
		}
		else if (_itemGameObjectTempList.Count > length)
		{
			var num = length;
			for (int i = num; i < _itemGameObjectTempList.Count; ++i)
			{
				GameObject itemBoxGO = _itemGameObjectTempList[i];
				if (itemBoxGO != null)
				{
					itemBoxGO.SetActive(false);
				}
			}
		}
		else if (_itemGameObjectTempList.Count < length)
		{
			for (int i = _itemGameObjectTempList.Count; i < length; ++i)
			{
				var itemGameObject = Instantiate(_itemTemplet) as GameObject;
				if (itemGameObject != null)
				{
					itemGameObject.name = "boxItem" + i;
					itemGameObject.transform.parent = _scrollViewGrid.transform;
					itemGameObject.transform.localScale = Vector3.one;
					itemGameObject.SetActive(true);
				}
				_itemGameObjectTempList.Add(itemGameObject);
			}
		}
		
		// Rows are reactivated here because an earlier call may have hidden them while the list
		// was shorter.
		for (int i = 0; i < length; ++i)
		{
			var go = _itemGameObjectTempList[i];
			var item = itemList[i];
			if (go != null && item != null)
			{
				go.SetActive(true);
				ItemIconInfo iconInfo = go.GetComponent<ItemIconInfo>();
				if (iconInfo != null)
				{
					iconInfo.SetItem(item.ItemId, item.ItemCount, null, 0);
				}
				var config = ConfigManager.Instance.Item.GetConfigById(item.ItemId);
				foreach (var propLabel in go.GetComponentsInChildren<UILabel>())
				{
					// Only the child label named ItemName1 gets the localized item name; an item
					// with no config shows fallback text instead.
					if (propLabel.gameObject.name.CompareTo("ItemName1") == 0)
					{
						if (config != null)
						{
							propLabel.text = LanUtil.GetLanStr(config.ItemName);
						}
						else
						{
							propLabel.text = "Unknown Prop!";
						}
					}
				}
			}
		}
		// Asks the grid to lay out its children again after rows were added, hidden or shown.
		_scrollViewGrid.repositionNow = true;
	}
}
