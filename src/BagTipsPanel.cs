/*
 * Shows a tooltip for one item with its icon, name, description, owned count, optional remaining
 * time, sell price and buttons that link to the systems that drop it. Opening or RefreshUI reads
 * the item config, fills the labels through UpdatePanel, then ResetLevelBtns sorts the config's
 * drop links and binds them onto a pool of TipsLinkItem buttons. The itemId field keeps the shown
 * item so the sell and use buttons and the item-change listener act on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BagTipsPanel : MonoBehaviour
{
	public UILabel labItemName;
	public UILabel labDesc;
	public ItemIconInfo itemIcon;
	public UILabel labItemNum;
	public UIScrollView scrollView;
	public UIGrid gridLink;
	public TipsLinkItem linkTemplate;	
	public UILabel labelTimeRemain;

	/// <summary>
	/// Pool of link buttons, seeded from the grid's existing children in Init and grown by cloning
	/// linkTemplate; slot i shows the i-th sorted drop link.
	/// </summary>
	private List<TipsLinkItem> _levelBtnList;
	private List<TargetSystem> _cacheTargetList = new List<TargetSystem>();

	public UILabel sellPriceLable;
	public UIButton sellBtn;
	public UIButton useBtn;

	/// <summary>
	/// Id of the shown item; -1 until a param arrives, and kept when a later call passes a null
	/// param.
	/// </summary>
	private int itemId = -1;

	void Awake()
	{
		if (labItemName == null
			|| labDesc == null
			|| itemIcon == null
			|| labItemNum == null
			|| scrollView == null
			|| gridLink == null
			|| linkTemplate == null
			|| sellPriceLable == null
			|| sellBtn == null
			|| useBtn == null
			)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("(BagTipsPanel)Bind Error: bind objects can not be null.");
			}
		}
		Init();
	}

	void OnDestroy()
	{
		OnDestory();
	}

	void OnPanelOpenStart(object param)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		// A null param reuses the previous itemId and means no remaining-time line.
		int validity = 0;
		if (param != null)
		{
			ItemTipsParam pa = (ItemTipsParam)param;
			itemId = pa.itemId;
			validity = pa.validity;
		}
		ItemConfig config = ConfigManager.Instance.Item.GetConfigById(itemId);
		if (config == null)
		{
			return;
		}
		// Hidden first so a timer from the previous item does not stay visible; UpdatePanel shows
		// it again only when validity is positive.
		if (labelTimeRemain != null)
		{
			labelTimeRemain.gameObject.SetActive(false);
		}
		UpdatePanel(itemId, validity);
		sellPriceLable.text = config.Price.ToString();
		scrollView.ResetPosition();
		useBtn.gameObject.SetActive(config.CanUse);
	}

	public void RefreshUI(object param)
	{
		OnPanelOpenStart(param);
	}

	void Init()
	{
		_levelBtnList = new List<TipsLinkItem>();
		gridLink.GetComponentsInChildren(_levelBtnList);
		for (int i = 0; i < _levelBtnList.Count; ++i)
		{
			TipsLinkItem linkItem = _levelBtnList[i];
			linkItem.OnLinkClick += OnLinkClick;
			linkItem.gameObject.SetActive(false);
		}
		// No sorting, so Reposition lays buttons out in hierarchy order, which is the order
		// ResetLevelBtns binds them in after its own sort.
		gridLink.sorting = UIGrid.Sorting.None;
		EventDelegate.Add(sellBtn.onClick, OnSellClick);
		EventDelegate.Add(useBtn.onClick, OnUseClick);
		ItemManager itemMgr = GameManager.Instance.ItemMgr;
		itemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
		// Kept hidden until ResetLevelBtns fills and repositions it.
		gridLink.gameObject.SetActive(false);
	}

	void UpdatePanel(int itemId, int validity)
	{
		ItemConfig config = ConfigManager.Instance.Item.GetConfigById(itemId);
		itemIcon.SetItemEx(itemId);
		labItemName.text = LanUtil.GetLanStr(config.ItemName);		
		labDesc.text = ItemManager.GetItemDescription(itemId, config.ItemDescribe);

		ItemManager itemMgr = GameManager.Instance.ItemMgr;
		ItemInfo info = itemMgr.GetItemInfo(itemId);
		if (info != null)
		{
			labItemNum.text = info.ItemCount.ToString();
		}
		else
		{
			labItemNum.text = "0";
		}

		if (validity > 0 && labelTimeRemain != null)
		{
			labelTimeRemain.gameObject.SetActive(true);
			labelTimeRemain.text = string.Format(LanUtil.GetLanStr(129516), StringBuilderExtension.GetTimeFormat3(validity));
		}
		
		ResetLevelBtns(config);
	}

	// 排序：已解锁在前，同解锁状态，“推荐”优先
	static int SortLink(TargetSystem a, TargetSystem b)
	{
		// Comparison chain for List.Sort: unlocked systems first, then recommended (param3 1),
		// then high probability (param3 2), then level links before other systems, with levels
		// ordered by unlock state and then ascending id. Example: an unlocked level 5 sorts before
		// a locked recommended entry, because unlock state is compared first.
		bool bUnlockA = MainSceneUIManager.IsSystemUnlock((SystemType)a.systemType, a.param1);
		bool bUnlockB = MainSceneUIManager.IsSystemUnlock((SystemType)b.systemType, b.param1);
		if (bUnlockA && bUnlockB)
		{
			return SortRecommend(a, b);
		}
		if (bUnlockA || bUnlockB)
		{
			return bUnlockA && !bUnlockB ? -1 : 1;
		}
		return SortRecommend(a, b);
	}

	// 参数3：1=推荐
	static int SortRecommend(TargetSystem a, TargetSystem b)
	{
		bool recommendA = a.param3 == 1;
		bool recommendB = b.param3 == 1;
		if (recommendA && recommendB)
		{
			return SortItem(a, b);
		}
		if (recommendA || recommendB)
		{
			return recommendA ? -1 : 1;
		}
		return SortHighProbability(a, b);
	}

	// 参数3：2=高概率
	static int SortHighProbability(TargetSystem a, TargetSystem b)
	{
		bool highProbabilityA = a.param3 == 2;
		bool highProbabilityB = b.param3 == 2;
		if (highProbabilityA && highProbabilityB)
		{
			return SortItem(a, b);
		}
		if (highProbabilityA || highProbabilityB)
		{
			return highProbabilityA ? -1 : 1;
		}
		return SortItem(a, b);
	}
	
	static int SortItem(TargetSystem a, TargetSystem b)
	{
		SystemType systemA = (SystemType)a.systemType;
		SystemType systemB = (SystemType)b.systemType;
		if (systemA == SystemType.Levels && systemB == SystemType.Levels)
		{
			return SortLevel(a.param1, b.param1);
		}
		if (systemA == SystemType.Levels || systemB == SystemType.Levels)
		{
			return systemA == SystemType.Levels ? -1 : 1;
		}
		// Two non-level links compare equal, leaving their relative order to List.Sort, which is
		// not stable.
		return 0;
	}

    private static int SortLevel(int a, int b)
	{
		bool bUnlockA = MainSceneUIManager.IsLevelUnlocked(a);
		bool bUnlockB = MainSceneUIManager.IsLevelUnlocked(b);
		if (bUnlockA && bUnlockB)
		{
			return a < b ? -1 : 1;
		}
		if (bUnlockA || bUnlockB)
		{
			return bUnlockA && !bUnlockB ? -1 : 1;
		}
		return a < b ? -1 : 1;
	}

	void ResetLevelBtns(ItemConfig item)
	{
		_cacheTargetList.Clear();
		TipsLinkItem linkItem = null;
		int i = 0;
		TargetSystem[] dropSystems = item.DropLink;
		if (dropSystems.Length > 0)
		{
			_cacheTargetList.AddRange(dropSystems);
			_cacheTargetList.Sort(SortLink);
			// i is declared outside the loop so the hide loop below starts right after the last
			// bound button.
			for(int total = _cacheTargetList.Count; i < total; ++i)
			{
				TargetSystem target = _cacheTargetList[i];
				if(i < _levelBtnList.Count)
				{
					linkItem = _levelBtnList[i];
				}
				else
				{
					// More links than pooled buttons: clone the template under the same parent
					// with its scale and add it to the pool; the click handler is attached once
					// here, since pooled buttons keep their subscription.
					Transform trans = linkTemplate.transform;
					linkItem = (TipsLinkItem)Instantiate(linkTemplate, trans.position, trans.rotation);
					linkItem.transform.parent = trans.parent;
					linkItem.transform.localScale = trans.localScale;
					_levelBtnList.Add(linkItem);
					linkItem.OnLinkClick += OnLinkClick;
				}
				linkItem.UpdateDropBtn(target);
				linkItem.gameObject.SetActive(true);
			}
		}
		// Hides every pooled button past the bound ones; with no drop links this hides them all
		// while the grid is still activated.
		for(; i < _levelBtnList.Count; ++i)
		{
			_levelBtnList[i].gameObject.SetActive(false);
		}
		gridLink.gameObject.SetActive(true);
		gridLink.Reposition();
	}

	void OnLinkClick(TargetSystem target)
	{
		MainSceneUIManager mainUIManager = SceneSingleton<MainSceneUIManager>.Instance;
		if (mainUIManager != null)
		{
			SystemType systemType = (SystemType)target.systemType;
			// The panel closes only when the target system is unlocked, but the open request is
			// sent either way.
			if (MainSceneUIManager.IsSystemUnlock(systemType, target.param1))
			{
				CloseSelf();
			}
			mainUIManager.OpenTargetSystemEx(target);
		}
	}

	void OnSellClick()
	{
		UIManager _mgr = UIManager.Instance;
		UsePanelParam param = new UsePanelParam(itemId, ItemUseType.Sell);
		_mgr.OpenPanel(PanelType.SellItemPanel, false, param);
	}

	void OnUseClick()
	{
		ItemConfig config = ConfigManager.Instance.Item.GetConfigById(itemId);
		// Two use targets are handled: the equipment-consume system opens the character panel with
		// param1, and no target opens the sell panel in Use mode; other system types do nothing.
		if (config.UseTargetSystem.systemType == (int)SystemType.EquipmentConsume)
		{
			Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterPanel, false, config.UseTargetSystem.param1);
		}
		else if (config.UseTargetSystem.systemType == (int)SystemType.None)
		{
			UIManager _mgr = UIManager.Instance;
			UsePanelParam param = new UsePanelParam(itemId, ItemUseType.Use);
			_mgr.OpenPanel(PanelType.SellItemPanel, false, param);
		}
	}

	public void CloseSelf()
	{
	}

	void OnItemInfoChanged(ItemInfo item, int oldCount)
	{
		// Ignored while hidden; only the shown item's count label is refreshed, and a missing
		// ItemInfo displays 0.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		if (item.ItemId == itemId)
		{
			ItemManager itemMgr = GameManager.Instance.ItemMgr;
			ItemInfo info = itemMgr.GetItemInfo(itemId);
			if (info != null)
			{
				labItemNum.text = info.ItemCount.ToString();
			}
			else
			{
				labItemNum.text = "0";
			}
		}
	}

	void OnDestory()
	{
		if (GameManager.Instance)
		{
			GameManager.Instance.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
		}
	}
}
