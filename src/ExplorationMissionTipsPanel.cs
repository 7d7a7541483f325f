/*
 * Shows a team that is already out on an exploration mission: its three member heads, description,
 * rewards, team quality icons, bonus and remaining time. Opening with an ExplorationMissionData
 * fills everything through RefreshUI. The public OnRefreshTimeUpdate redraws the countdown and
 * switches between speed-up and collect-reward controls based on countDown. Closing clears _data,
 * after which time updates do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplorationMissionTipsPanel : MonoBehaviour
{
    #region Bind variable
    //---------------------------------------------------------------------
    // extern object
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    // extern value
    //---------------------------------------------------------------------
    public List<CharacterHeadIcon> _roleIcons = null;

    public UILabel _missionDiscriptionLbl = null;
    public Transform _itemParent = null;
    public ItemIconInfo _itemTemp = null;
    public UIGrid _uiGrid = null;
    public UISprite _teamQualitySp;
    public UISprite _teamQualitySignSp;
    public UILabel _teamQuality = null;
    public UILabel _additionLbl = null;
    public UILabel _countDownLbl = null;
    public UIButton _speedUpBtn = null;
    public UIButton _acceptRewardBtn = null;
    public UILabel _speedUpCostLbl;
    #endregion
    //---------------------------------------------------------------------
    // private object
    //---------------------------------------------------------------------
    private OpenClosePanel _selfOpenClose;
    private ExplorationMissionData _data;
    private List<ItemIconInfo> _itemIconInfoList = new List<ItemIconInfo>();
    //---------------------------------------------------------------------
    // private function
    //---------------------------------------------------------------------

    void Awake()
    {
        // Exactly three role icons are required, alongside the labels, buttons and sign sprite.
        if (_roleIcons == null || _roleIcons.Count != 3 ||
            _missionDiscriptionLbl == null || _uiGrid == null ||
            _teamQuality == null || _additionLbl == null ||
            _countDownLbl == null || _speedUpBtn == null || _speedUpCostLbl == null ||
            _acceptRewardBtn == null || _teamQualitySignSp == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ExplorationMissionTipsPenel bind error");
            }
            // Returning here leaves _selfOpenClose null and no events bound, so the panel never
            // fills.
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();

        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
        _selfOpenClose.OnCloseFinishedEvent += OnCloseFinish;

        EventDelegate.Add(_acceptRewardBtn.onClick, OnAcceptReward);
        EventDelegate.Add(_speedUpBtn.onClick, OnSpeedUp);
    }

    private void OnOpenStart(object param)
    {
        _data = param as ExplorationMissionData;
        if(_data == null)
        {
            _selfOpenClose.Close();
            return;
        }
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Team ids map to role icons by position, so the team must hold no more ids than the three
        // icons.
        for (int i = 0,max = _data.Data.GetTeamIds().Count; i < max; i++)
        {
            int roleId = _data.Data.GetTeamIds()[i];
            CharacterHeadIcon icon = _roleIcons[i];
            Character cd = GameManager.Instance.MainPlayer.GetCharacterById(roleId);
            icon.UpdateHead(roleId, cd.Stage, cd.GrowthLevel,true);
        }
        _missionDiscriptionLbl.text = LanUtil.GetLanStr(_data.MissionConfig.Describe);

        // Rewards are laid out by ExplorationMissionMainPanel's static helper, using this panel's
        // own icon list, template and parent.
        ExplorationMissionMainPanel.SetReward(_data.RewardItems, _itemIconInfoList, _itemTemp, _itemParent);

        _uiGrid.enabled = true;

        EarningsPlusRadio e = GameManager.Instance.ExplorationMissionMgr.GetTeamQuality(_data.Data.missionId);
        ResourceConfig config = null;
        // The quality tier's resource id selects the grade icon and its value selects the symbol.
        // A missing symbol blanks the sign sprite, while a missing grade icon leaves the previous
        // sprite in place.
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterRoleGradeIco, e.Config.ResourceID.id, out config);

        if (resource != null)
        {
            _teamQualitySp.atlas = config.IconAtlas;
            _teamQualitySp.spriteName = resource.iconSprite;
        }
        resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Symbol, e.Config.ResourceID.value, out config);
        if (resource != null)
        {
            _teamQualitySignSp.atlas = config.IconAtlas;
            _teamQualitySignSp.spriteName = resource.iconSprite;
        }
        else
        {
            _teamQualitySignSp.spriteName = string.Empty;
        }
        _teamQuality.text = LanUtil.GetLanStr(e.Config.NameID);
        _additionLbl.text = string.Format(LanUtil.GetLanStr(4004), e.Radio.ToString());

        OnRefreshTimeUpdate();
    }

    /// <summary>
    /// 刷新时间
    /// </summary>
    public void OnRefreshTimeUpdate()
    {
        if (_data == null)
            return;

        _countDownLbl.text = StringBuilderExtension.TimeToString2(_data.Data.countDown);
        // Zero or negative countDown counts as finished: collect is shown, and speed-up and its
        // cost are hidden. Otherwise the cost label shows SpeedUpCost.
        bool isFinished = _data.Data.countDown <= 0;
        if(isFinished)
        {
            _acceptRewardBtn.gameObject.SetActive(true);
            _speedUpBtn.gameObject.SetActive(false);
            _speedUpCostLbl.gameObject.SetActive(false);
        }
        else
        {
            _acceptRewardBtn.gameObject.SetActive(false);
            _speedUpBtn.gameObject.SetActive(true);
            _speedUpCostLbl.gameObject.SetActive(true);
            _speedUpCostLbl.text = _data.SpeedUpCost.ToString();
        }
    }

    private void OnCloseFinish()
    {
        // After closing, OnRefreshTimeUpdate returns early because _data is null.
        _data = null;
    }

    private void OnAcceptReward()
    {
        GameManager.Instance.ExplorationMissionMgr.ReqGetExplorationMissionRewardsMessage(_data.Data.missionId);
    }

    private void OnSpeedUp()
    {
        // Speeding up a finished mission collects the reward instead.
        if(_data.Data.countDown <= 0)
        {
            OnAcceptReward();
        }
        else
        {
            ExplorationStatus status = GameManager.Instance.ExplorationMissionMgr.ReqExplorationMissionSpeedUp(_data.Data.missionId);
            // Only SoulNotEnough keeps the panel open and shows the recharge notice; every other
            // status closes it.
            if (status == ExplorationStatus.SoulNotEnough)
            {
                AlertMgr.Instance.NoticeRechargeSoul();
            }
            else
            {
                OnClose(null);
            }
        }
    }

    private void OnClose(GameObject go)
    {
        _selfOpenClose.Close();
        _data = null;
    }

    /// <summary>
    /// Removes the open-start and close-finished handlers if Awake got far enough to bind them.
    /// </summary>
    private void UnBindEvent()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
            _selfOpenClose.OnCloseFinishedEvent -= OnCloseFinish;
        }
        
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }
}
