/*
 * Attribute detail panel for one character's schema, opened with the character id. When the
 * character is active it shows the training requirements: cost items, contact progress or lottery
 * rewards, the remaining daily contacts, and the current attributes. Otherwise it shows only the
 * maximum attributes. Manager events for the countdown, training results and the daily reset are
 * subscribed on each open start and removed on close start. Every refresh reads fresh data from
 * the manager by charId. Clicking the level-up object sends a training request once the countdown
 * has ended and shows a tip when the request is refused.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleSchemaAttributesDetail:MonoBehaviour
{
    private OpenClosePanel _selfOpenClose;

    #region 活化
    public GameObject _switchButtonGo;

    public UILabel _nameLbl;

    public GameObject _stateGo;
    public GameObject _maxAttributeTipsGo;

    public GameObject _consumGo;

    public List<ItemIconInfo> _consumItemInfoList;

    public UILabel _contactTimes;

    public GameObject _contactRateGo;

    public UISprite _contactProgress;

    public GameObject _levelUpGo;

    public UILabel _countDownLbl;

    public UIGrid _attributesGride;

    //top attris
    public UILabel _atkLbl;

    public UILabel _defLbl;

    public UILabel _lifeLbl;

    public UILabel _staLbl;

    public UILabel _critLbl;

    public GameObject hint;

    public GameObject _rewardParent;

    public List<ItemIconInfo> _rewardItems;
    #endregion
  


    /// <summary>
    /// Set from the open argument, and used by every refresh and request until the next open.
    /// </summary>
    private int charId;

    private void Awake()
    {
        if (_switchButtonGo==null ||
            _nameLbl==null ||
            _stateGo==null ||
            _maxAttributeTipsGo==null ||
            _consumGo==null ||
            _consumItemInfoList ==null ||
            _contactTimes==null ||
            _contactRateGo==null ||
            _contactProgress==null ||
            _levelUpGo==null ||
            _countDownLbl==null ||
            _attributesGride==null ||
            _atkLbl==null ||
            _defLbl==null ||
            _lifeLbl==null ||
            _staLbl==null ||
            _critLbl==null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RoleSchemaAttributesDetail bind error");
            }
            // An early return skips BindEvent, so the panel never reacts to opening or level-up
            // clicks.
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();

        BindEvent();
    }


    private void OnPanelStartOpen(object arg1)
    {
        // The open argument must be a boxed int; any other type makes this cast throw.
        charId = (int)arg1;
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRefreshTimeUpdateEvent += OnRefreshTimeUpdate;//每秒更新剩余活化时间
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRoleSchemaTrainReslutEvent += OnRoleSchemaTrainReslut;//活化结果刷新
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnResetDailyContactTimesEvent += OnResetDailyContactTimes;
        RefreshUI();
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshUI()
    {
        // Manager events may fire while the panel is closing, and this guard keeps the UI from
        // updating then.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        RoleSchemaData data=Singleton<GameManager>.Instance.RoleSchemaMgr.GetRoleSchemaDataById(charId);
        //更改名字
        _nameLbl.text = LanUtil.GetLanStr(data.CharacterConfig.Name);

        // Called directly so that the countdown label is correct before the first timer event
        // arrives.
        OnRefreshTimeUpdate();

        if (data.Info.isActive==1)
        {
            ShowLevelUpUI();
        }
        else
        {
            ShowMaxAttributeUI();
        }

        _attributesGride.enabled = true;
        // Setting config 1 holds the daily contact limit. For example, a limit of 5 with 3
        // contacts used gives a remainder of 2.
        int maxContact = Singleton<ConfigManager>.Instance.RoleSchemaSetting.FindConfigById(1).ContactTimes;
        int remainder = maxContact - data.Info.dailyContactTimes;
        // The hint appears only when all four conditions hold: the cost is covered, the countdown
        // has ended, the character is active, and at least one contact remains.
        hint.SetActive(data.IsHaveEnoughCost && data.Info.trainCountDown <= 0 && data.Info.isActive==1 && remainder > 0);
    }


    /// <summary>
    /// 更新剩余活化时间
    /// </summary>
    public void OnRefreshTimeUpdate()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        RoleSchemaData data=Singleton<GameManager>.Instance.RoleSchemaMgr.GetRoleSchemaDataById(charId);
        // A countdown of zero or less shows fixed text instead of a time.
        if (data.Info.trainCountDown <= 0)
        {
            _countDownLbl.text = LanUtil.GetLanStr(200038);
        }
        else
        {
            _countDownLbl.text = StringBuilderExtension.TimeToString2(data.Info.trainCountDown);
        }
    }

    /// <summary>
    /// 现实活化需求部分
    /// </summary>
    private void ShowLevelUpUI()
    {
        RoleSchemaData data =Singleton<GameManager>.Instance.RoleSchemaMgr.GetRoleSchemaDataById(charId);
        _switchButtonGo.SetActive(true);
        _stateGo.SetActive(false);
        _maxAttributeTipsGo.SetActive(false);
        _contactRateGo.SetActive(true);
        _consumGo.SetActive(true);
        _levelUpGo.SetActive(true);

        //consum item to IdPair
        IdPair[] needItemIdPairs=data.SchemaConfig.NeedItem;
        // NeedItem must have at least one entry, and _consumItemInfoList must hold at least two
        // icons, because the second slot is always touched.
        int needItemCount=needItemIdPairs.Length;
        int consumItemCount = _consumItemInfoList.Count;
        //type
        IdPair idValue=needItemIdPairs[0];
        // Only the first cost entry may be a currency; a currency is counted from the player's
        // wallet, and an item from the inventory.
        CurrencyType cType=ItemManager.GetCurrencyById(idValue.id);
        int propCount=0;
        if (cType == CurrencyType.None)
        {
            propCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(idValue.id);
        }
        else
        {
            propCount = Singleton<GameManager>.Instance.MainPlayer.GetCurrency(cType);
        }       
        _consumItemInfoList[0].SetItem(idValue.id, propCount, idValue.value);

        if (needItemCount > 1)
        {
            // The second cost entry is always counted as an inventory item.
            idValue = needItemIdPairs[1];
            propCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(idValue.id);
            _consumItemInfoList[1].SetItem(idValue.id, propCount, idValue.value);
        }
        else
        {
            _consumItemInfoList[1].SetActive(false);
        }

        // Once the contact ratio reaches MaxDating, the lottery reward icons replace the progress
        // bar.
        if (data.Info.curContactRatio >= data.SchemaConfig.MaxDating)
        {
            _rewardParent.SetActive(true);
            _contactRateGo.SetActive(false);
            IdPair[] lotteryIdPairs=data.SchemaConfig.LotteryList;
            // _rewardItems must have at least as many icons as LotteryList has entries.
            for (int i = 0, len = lotteryIdPairs.Length; i < len; i++)
            {
                RoleSchemaLotteryConfig rewardData=
                    Singleton<ConfigManager>.Instance.RoleSchemaLotteryConfig.GetConfigById(lotteryIdPairs[i].id);
                _rewardItems[i].SetItem(rewardData.ItemId);
            }          
        }
        else
        {
            _rewardParent.SetActive(false);
            _contactRateGo.SetActive(true);
            // The float casts avoid integer division. A ratio of 3 with a MaxDating of 10 fills
            // 0.3, where integer division would give 0.
            _contactProgress.fillAmount = (float)data.Info.curContactRatio / (float)data.SchemaConfig.MaxDating;
        }
       
        SetContactTimes();

        SetAttributes(data.CurAttributes); 
    }

    private void SetContactTimes()
    {
        RoleSchemaData data = Singleton<GameManager>.Instance.RoleSchemaMgr.GetRoleSchemaDataById(charId);
        int maxContact = Singleton<ConfigManager>.Instance.RoleSchemaSetting.FindConfigById(1).ContactTimes;
        int remainder = maxContact - data.Info.dailyContactTimes;
        // Formats the remaining and maximum daily contacts with text 5908.
        _contactTimes.text = string.Format(LanUtil.GetLanStr(5908), remainder, maxContact);
    }

    /// <summary>
    /// 显示属性最大值部分
    /// </summary>
    private void ShowMaxAttributeUI()
    {
        RoleSchemaData data = Singleton<GameManager>.Instance.RoleSchemaMgr.GetRoleSchemaDataById(charId);
        _switchButtonGo.SetActive(false);
        _stateGo.SetActive(true);
        _maxAttributeTipsGo.SetActive(true);
        _contactRateGo.SetActive(false);
        _consumGo.SetActive(false);
        _levelUpGo.SetActive(false);
        _rewardParent.SetActive(false);

        SetAttributes(data.MaxAttributes);
    }

    /// <summary>
    /// 设置属性
    /// </summary>
    private void SetAttributes(CharacterAttributesMin attributesMin)
    {
        // Each label is shown only for a positive value, and the value is rounded up, so an attack
        // of 12.1 is shown as 13.
        if (attributesMin.atk > 0)
        {
            //3102 攻击 {0}
            _atkLbl.text = string.Format(LanUtil.GetLanStr(3102), Mathf.CeilToInt(attributesMin.atk));
            _atkLbl.gameObject.SetActive(true);
        }
        else
        {
            _atkLbl.gameObject.SetActive(false);
        }

        if (attributesMin.def > 0)
        {
            //3103	防御 {0}
            _defLbl.text = string.Format(LanUtil.GetLanStr(3103), Mathf.CeilToInt(attributesMin.def));
            _defLbl.gameObject.SetActive(true);
        }
        else
        {
            _defLbl.gameObject.SetActive(false);
        }

        if (attributesMin.hp > 0)
        {
            _lifeLbl.text = string.Format(LanUtil.GetLanStr(3101), Mathf.CeilToInt(attributesMin.hp));
            _lifeLbl.gameObject.SetActive(true);
        }
        else
        {
            _lifeLbl.gameObject.SetActive(false);
        }

        if (attributesMin.sta > 0)
        {
            //3104	体力 {0}
            _staLbl.text = string.Format(LanUtil.GetLanStr(3104), Mathf.CeilToInt(attributesMin.sta));
            _staLbl.gameObject.SetActive(true);

        }
        else
        {
            _staLbl.gameObject.SetActive(false);
        }

        if (attributesMin.crit > 0)
        {
            //3105	暴击{0}
            _critLbl.text = string.Format(LanUtil.GetLanStr(3105), Mathf.CeilToInt(attributesMin.crit));
            _critLbl.gameObject.SetActive(true);
        }
        else
        {
            _critLbl.gameObject.SetActive(false);
        }
    }

    private void OnLevelUpClick(GameObject go)
    {
        RoleSchemaData data = Singleton<GameManager>.Instance.RoleSchemaMgr.GetRoleSchemaDataById(charId);
        // While the countdown is running, a click does nothing and shows no tip.
        if (data.Info.trainCountDown <= 0)
        {
            //请求活化
           RoleSchemaTrainResultType schemaTrainResultType= Singleton<GameManager>.Instance.RoleSchemaMgr.ReqRoleSchemaTrainMessage(data.CharId);
            // Any result not listed here shows no tip, and the UI then updates through the
            // train-result event.
            switch (schemaTrainResultType)
            {
                case RoleSchemaTrainResultType.NotEnoughConsum:
                    //159921	活化条件不满足
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159921));
                    break;
                case RoleSchemaTrainResultType.NotEnoughTimes:
                    //159922	今日已达到最大委托次数
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159922));
                    break;
                case RoleSchemaTrainResultType.NotHaveChar:
                    //159923	解锁羁绊
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159923));
                    break;
            }
        }
    }

    private void OnRoleSchemaTrainReslut()
    {
        // A training result can change activity, costs, progress and attributes, so the whole
        // panel is rebuilt.
        RefreshUI();
    }

    private void OnResetDailyContactTimes()
    {
        // The daily reset changes only the contact count, so only that label is rewritten.
        SetContactTimes();
    }

    private void BindEvent()
    {
        // Only the panel's own events are bound here, once. The manager events are bound on each
        // open.
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        UIEventListener.Get(_levelUpGo).onClick=OnLevelUpClick;
    }

    private void OnPanelStartClose()
    {
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRefreshTimeUpdateEvent -= OnRefreshTimeUpdate;
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRoleSchemaTrainReslutEvent -= OnRoleSchemaTrainReslut;
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnResetDailyContactTimesEvent -= OnResetDailyContactTimes;
    }

    private void UnBindEvent()
    {
        if (_selfOpenClose)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClose.OnCloseStartEvent -= OnPanelStartClose;
        }

        // The manager events also come off at destroy, in case the close callback never ran.
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRefreshTimeUpdateEvent -= OnRefreshTimeUpdate;
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRoleSchemaTrainReslutEvent -= OnRoleSchemaTrainReslut;
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnResetDailyContactTimesEvent -= OnResetDailyContactTimes;
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }
}
