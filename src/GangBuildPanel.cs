/*
 * Lists every configured gang building, shows the gang's build points and runs the periodic build
 * reward button. Awake creates one row per building from templateItem and subscribes to the build
 * and gang managers for the component's lifetime; the handlers act only while the panel is opened.
 * The reward countdown tick is subscribed on demand from UpdateRewardState and removed when the
 * panel finishes closing or is destroyed. _isRegisteTick prevents a second subscription. Opening
 * the panel refreshes the rows, the reward state and the points, then resets the scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBuildPanel : MonoBehaviour {

	public UILabel gangBuildPointLab;
	public UILabel countdownLab;
	public GameObject rewardTextLabObj;
	public UIButton rewardBtn;

	public GangBuildItem templateItem;
	public UIGrid grid;
	public UIScrollView uiScrollView;
    /// <summary>
    /// Optional delegate executed after each handled building level change.
    /// </summary>
    public EventDelegate upEffectDelegate;

    /// <summary>
    /// Rows in configuration order; index 0 is templateItem itself, not a clone.
    /// </summary>
    private List<GangBuildItem> _itemList;
	private bool _isRegisteTick;

	/// <summary>
	/// Looked up on the first reward-items event and reused afterwards.
	/// </summary>
	private RewardPanel _rewardPanel;
	private OpenClosePanel _openClose;
	void Awake()
	{
		if(gangBuildPointLab == null || countdownLab == null || rewardTextLabObj == null 
			|| rewardBtn == null || templateItem == null || grid == null || uiScrollView == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("GangBuildPanel bind error");
			}
			
			return;
		}

		_openClose = GetComponent<OpenClosePanel>();
		_openClose.OnOpenStartEvent += OnPanelOpenStart;
        _openClose.OnCloseFinishedEvent += OnCloseFinished;

		EventDelegate.Add(rewardBtn.onClick, OnRewardClick);

		GameManager gameMgr = Singleton<GameManager>.Instance;
		gameMgr.GangBuildMgr.OnGangBuildRewardChangeEvent += OnGangBuildRewardChange;
		gameMgr.GangBuildMgr.OnGangBuildLevelChangeEvent += OnGangBuildLevelChange;
		gameMgr.GangBuildMgr.OnGangBuildRewardItemsEvent += OnGangBuildRewardItems;
        gameMgr.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent += OnBuildUpgradeNoticeChange;
        gameMgr.GangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;

		// Rows are built only once here, so the row set follows the building configuration as it
		// was at Awake.
		InitBuilds();
	}

	void OnDestroy()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if(gameMgr == null)
		{
			return;
		}

		if(_isRegisteTick)
		{
			gameMgr.GangBuildMgr.OnBuildRewardTimeTickEvent -= OnBuildRewardTimeTick;
			_isRegisteTick = false;
		}

		gameMgr.GangBuildMgr.OnGangBuildRewardChangeEvent -= OnGangBuildRewardChange;
		gameMgr.GangBuildMgr.OnGangBuildLevelChangeEvent -= OnGangBuildLevelChange;
		gameMgr.GangBuildMgr.OnGangBuildRewardItemsEvent -= OnGangBuildRewardItems;
        gameMgr.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent -= OnBuildUpgradeNoticeChange;
        gameMgr.GangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
	}

	void OnPanelOpenStart(object param)
	{
		UpdateBuildsInfo();

		UpdateRewardState();
		UpdateGangBuildPoint();
		//归位
        uiScrollView.ResetPosition();
	}

    void OnCloseFinished()
    {
        // The countdown tick is only needed while the panel is visible.
        if (_isRegisteTick) {
            Singleton<GameManager>.Instance.GangBuildMgr.OnBuildRewardTimeTickEvent -= OnBuildRewardTimeTick;
            _isRegisteTick = false;
        }   
    }

	void OnRewardClick()
	{
		Singleton<GameManager>.Instance.GangBuildMgr.GetBuildReward();
	}


	void OnGangBuildRewardChange()
	{
		if(!_openClose.IsOpened)
		{
			return;
		}

		UpdateRewardState();
	}

	void OnGangBuildLevelChange(int buildId)
	{
		if(!_openClose.IsOpened)
		{
			return;
		}

		GangBuildMgr gangBuildMgr = Singleton<GameManager>.Instance.GangBuildMgr;
		// Only the row whose id matches is refreshed; upEffectDelegate still runs when no row
		// matches.
		for(int i=0;i<_itemList.Count;i++)
		{
			GangBuildItem item = _itemList[i];
			if(item.BuildId == buildId)
			{
				item.UpdateBuildInfo(gangBuildMgr.GetBuildInfo(item.BuildId));
				break;
			}
		}
		if(upEffectDelegate != null)
        {
            upEffectDelegate.Execute();
        }
	}

	void OnGangBuildRewardItems(List<ItemInfo> itemList)
	{
		if(!_openClose.IsOpened)
		{
			return;
		}

		UIManager uiMgr = Singleton<UIManager>.Instance;
		// The RewardPanel component is fetched once from the UI manager and cached for later
		// reward events.
		if(uiMgr.OpenPanel(PanelType.RewardPanel))
		{
			if(_rewardPanel == null)
			{
				OpenClosePanel openClosePanel = uiMgr.GetPanel(PanelType.RewardPanel);
				if(openClosePanel != null)
				{
					_rewardPanel = openClosePanel.GetComponent<RewardPanel>();
				}
			}

			_rewardPanel.UpdateReward(itemList,null);
		}
	}

	void OnGangAttributeChange(GangAttribute type)
	{
		if(!_openClose.IsOpened)
		{
			return;
		}

		// Other gang attribute changes are ignored; only build points affect this panel.
		if(type != GangAttribute.GangBuildPoint)
		{
			return;
		}

		UpdateGangBuildPoint();
	}

    void OnBuildUpgradeNoticeChange()
    {
        if (!_openClose.IsOpened) {
            return;
        }
        UpdateBuildsInfo();
    }

	void OnBuildRewardTimeTick()
	{
		if(!_openClose.IsOpened)
		{
			return;
		}

		UpdateRefreshCD();
	}

	void UpdateBuildsInfo()
	{
		GangBuildMgr gangBuildMgr = Singleton<GameManager>.Instance.GangBuildMgr;
		for(int i=0;i<_itemList.Count;i++)
		{
			GangBuildItem item = _itemList[i];
			item.UpdateBuildInfo(gangBuildMgr.GetBuildInfo(item.BuildId));
		}
	}

	void UpdateRewardState()
	{
		GangBuildMgr gangBuildMgr = Singleton<GameManager>.Instance.GangBuildMgr;
		// There are three states. If a reward is available, the button is enabled and the text is
		// shown. If no reward is available and the cooldown is -1, the button is disabled and the
		// text is shown. Otherwise the countdown is shown and kept updated by the tick event.
		if(gangBuildMgr.CanReward)
		{
			rewardBtn.isEnabled = true;
			countdownLab.gameObject.SetActive(false);
			rewardTextLabObj.SetActive(true);
		}else
		{
			rewardBtn.isEnabled = false;
			// A RefreshRewardTimeCD of -1 is treated as having no countdown to display.
			if(gangBuildMgr.RefreshRewardTimeCD == -1)
			{
				rewardTextLabObj.SetActive(true);
				countdownLab.gameObject.SetActive(false);
			}else
			{
				rewardTextLabObj.SetActive(false);
				countdownLab.gameObject.SetActive(true);
				UpdateRefreshCD();

				// The guard stops repeated subscriptions when the state is refreshed again while
				// the countdown is running.
				if(!_isRegisteTick)
				{
					gangBuildMgr.OnBuildRewardTimeTickEvent += OnBuildRewardTimeTick;
					_isRegisteTick = true;
				}
			}
		}
	}


	void InitBuilds()
	{
		// Rows sort by their numeric names so that grid order follows buildList; for example "2"
		// sorts before "10", where plain string ordering would put "10" first.
		grid.sorting = UIGrid.Sorting.Custom;
		grid.onCustomSort = SortItem;

		_itemList = new List<GangBuildItem>();
		List<GangBuildConfig> buildList = Singleton<ConfigManager>.Instance.GangBuildConfig.GetGangBuildlList();

		Transform templateTrans = templateItem.transform;
		// Requires at least one building in the configuration; the template becomes row "0".
		templateItem.name = 0+"";
		templateItem.InitGangBuild(buildList[0].BuildID);

		_itemList.Add(templateItem);

		Transform parent = grid.transform;

		for(int i=1;i<buildList.Count;i++)
		{
			// The clone starts at the template's world pose; after it is reparented under the
			// grid, its local scale and rotation are set so it matches the template.
			GangBuildItem item = GameObject.Instantiate(templateItem,templateTrans.position,templateTrans.rotation) as GangBuildItem;
			Transform transItem = item.transform;
			transItem.parent = parent;
			transItem.localScale = Vector3.one;
			transItem.localRotation = templateTrans.localRotation;

			item.InitGangBuild(buildList[i].BuildID);
			item.name = i + "";
			
			_itemList.Add(item);
		}

		// Asks the grid to lay out the new rows on its next update.
		grid.repositionNow = true;
	}

	/// <summary>
	/// Every row name must be an integer string, because Convert.ToInt32 throws on anything else.
	/// </summary>
	static int SortItem(Transform a, Transform b) {
        int aValue = System.Convert.ToInt32(a.name);
        int bValue = System.Convert.ToInt32(b.name);
        return aValue.CompareTo(bValue);
    }

    void UpdateRefreshCD()
    {
        countdownLab.text = StringBuilderExtension.TimeToString2(Singleton<GameManager>.Instance.GangBuildMgr.RefreshRewardTimeCD);
    }

	void UpdateGangBuildPoint()
	{
		gangBuildPointLab.text = string.Format(LanUtil.GetLanStr(2004), Singleton<GameManager>.Instance.GangMgr.GangDetail.GangBuildPoint);
	}
}
