/*
 * Renders one activity instance row. RefreshUI reads the instance data and the shared setting with
 * id 1, then fills in the name, remaining fights, quick-finish cost, bonus ratio, cooldown, level
 * requirement and portrait, and greys out controls when the player's level is too low.
 * OnUpdateTime is driven by the manager's refresh event and keeps the cooldown label current. Each
 * click asks the activity instance manager for a result code and shows a tip for a failure; a
 * successful start raises SelectEvent with the stored id so the owning panel can continue.
 */
using UnityEngine;

public class ActivityInstanceItem : MonoBehaviour
{
    public UISprite portraitSp;
    public UILabel _instanceName;
    public GameObject _fightCountGo;
    public UILabel _fightCountLbl;
    public GameObject _btnAllGo;
    public UIButton _oneKeyFinishBtn;
    public UISprite _oneKeySprite;
    public UILabel _needSoulCountLbl;
    public UIButton _startFightBtn;
    public UISprite _startFightSpirte;
    public UILabel _fightCountDown;
    public UISprite _soulSprite;
    public GameObject _OpenConditionGo;
    public UILabel _openLevelLbl;
    public UILabel _addtionRewardLbl;
    public GameObject _finishGo;
    public GameObject _marskGo;
    public GameObject hint;

    /// <summary>
    /// Raised with the instance id only when CanStartInstance reports Success after a start-fight
    /// or portrait click.
    /// </summary>
    public event Callback<int> SelectEvent;


    /// <summary>
    /// Set by RefreshUI and read by OnUpdateTime and the click handlers, so RefreshUI has to run
    /// before them.
    /// </summary>
    private int _id;

    private void Awake()
    {
        // If any checked field is missing, BindEvent is skipped and the buttons and portrait get
        // no click handlers.
        if (null == portraitSp ||
            null == _instanceName ||
            null == _needSoulCountLbl ||
            null == _oneKeyFinishBtn ||
            null == _startFightBtn ||
            null == _fightCountDown ||
            null == _OpenConditionGo ||
            null == _openLevelLbl ||
            null == hint
            )
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("ActivityInstanceItem bind error!");
            }
            return;
        }
        BindEvent();
    }

    public void RefreshUI(int id)
    {
        _id = id;
        ActivityInstanceData data = Singleton<GameManager>.Instance.ActivityInstanceMgr.GetInstanceDataById(id);
        // The quick-finish price and bonus ratio come from the setting row with id 1, which every
        // instance shares.
        ActivityInstanceSetting activitySettingConfig = Singleton<ConfigManager>.Instance.ActivityInstanceSetting.GetConfigById(1);
        _instanceName.text = LanUtil.GetLanStr(data.ActivityInstanceConfig.Name);

        // With zero fights remaining, the button group is replaced by the finished marker.
        bool isFinish = data.RemainingFightCount == 0;
        if(isFinish)
        {
            _finishGo.SetActive(true);
            _btnAllGo.SetActive(false);
        }
        else
        {
            _finishGo.SetActive(false);
            _btnAllGo.SetActive(true);
        }

        //限制挑战次数
        _fightCountLbl.text = string.Format(LanUtil.GetLanStr(1004), data.RemainingFightCount, data.ActivityInstanceConfig.FreeTime);

        //快速完成
        int soulPericost = activitySettingConfig.FastChallengeCost;
        // Quick finish costs the per-fight price times the remaining fights, so 3 fights at 20
        // each shows 60. With no fights left the total is 0, the price label is hidden and the
        // button is disabled.
        int totalPrice = soulPericost * data.RemainingFightCount;
        if(totalPrice ==0)
        {
            _needSoulCountLbl.gameObject.SetActive(false);
            _oneKeyFinishBtn.enabled = false;
        }
        else
        {
            _needSoulCountLbl.gameObject.SetActive(true);
            _needSoulCountLbl.text = totalPrice.ToString();
            _oneKeyFinishBtn.enabled = true;
        }

        //附加奖励
        _addtionRewardLbl.text = string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_REWARD), activitySettingConfig.BonusRatio/100);

        //挑战时间刷新
        if(data.Info.countDown <=0)
        {
            // A countdown of zero or less means no cooldown is running; the level check below can
            // still change the button state.
            _fightCountDown.gameObject.SetActive(false);
            _startFightBtn.enabled = true;
        }
        else
        {
            _fightCountDown.gameObject.SetActive(true);
            _fightCountDown.text = string.Format("({0})", data.Info.countDown.TimeToString2());
            _startFightBtn.enabled = false;
        }

        //开启条件
        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        int needPlayerLevel = data.ActivityInstanceConfig.NeedPlayerLevel;
        // True when the player's level reaches the requirement; for example, level 20 against a
        // requirement of 25 gives false.
        bool isEntended = playerLevel >= needPlayerLevel;
        if(!isEntended)
        {
            _openLevelLbl.text = string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_OPENLEVEL), needPlayerLevel);
        }
        else
        {
            
        }

        // These assignments come after the cost and cooldown checks and override the enabled state
        // those checks set on both buttons.
        _OpenConditionGo.SetActive(!isEntended);
        _oneKeyFinishBtn.enabled = isEntended;
        _startFightBtn.enabled = isEntended;
        
        // Locked rows draw these sprites with the UI manager's desaturate material; null restores
        // the default.
        _oneKeySprite.CustomMaterial = isEntended?null: Singleton<UIManager>.Instance.DesaturateMaterial;
        _startFightSpirte.CustomMaterial = isEntended ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
        _soulSprite.CustomMaterial = isEntended ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
        
        ResourceConfig atlasConfig = null;
        // The portrait changes only when a half-body resource is found for the opponent; otherwise
        // the previous sprite stays.
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitHalf, data.ActivityInstanceConfig.Opponent, out atlasConfig);
        if (res != null)
        {
            portraitSp.atlas = atlasConfig.IconAtlas;
            portraitSp.spriteName = res.iconSprite;
        }
        portraitSp.CustomMaterial = isEntended? null : Singleton<UIManager>.Instance.DesaturateMaterial;

        _marskGo.SetActive(!isEntended);

        ReqFightReslut result =  Singleton<GameManager>.Instance.ActivityInstanceMgr.CanStartInstance(_id);
        // The hint marker is shown only when the instance can be started right now.
        hint.SetActive(result == ReqFightReslut.Success);
    }
    public void OnUpdateTime()
    {
        // Inactive rows are skipped, since the row stays subscribed to the timer event while it is
        // hidden.
        if (this.gameObject.activeInHierarchy)
        {
           
            ActivityInstanceData data = Singleton<GameManager>.Instance.ActivityInstanceMgr.GetInstanceDataById(_id);
            if (data.Info.countDown <= 0)
            {
                _fightCountDown.gameObject.SetActive(false);
            }
            else
            {
                _fightCountDown.gameObject.SetActive(true);
                _fightCountDown.text = string.Format("({0})", data.Info.countDown.TimeToString2());
            }
            
        }
    }
    public void OnOneKeyFinishBtnClick()
    {
        // The quick-finish request returns a result code. Failures are mapped to tips, not enough
        // soul opens a yes/no dialog that leads to recharge, and codes not listed here give no
        // feedback.
        ReqFightReslut result =  Singleton<GameManager>.Instance.ActivityInstanceMgr.ReqActivityInstanceChallengeFinishMessage(_id);
        switch (result)
        {
            case ReqFightReslut.NotOpen:
                ActivityInstanceData data = Singleton<GameManager>.Instance.ActivityInstanceMgr.GetInstanceDataById(_id);
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_OPENLEVEL), data.ActivityInstanceConfig.NeedPlayerLevel));
                break;
            case ReqFightReslut.NotEnoughSoul:
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr((int)LanType.LAN_TYPE_NOT_ENOUGH_SOUL), OpenRechargeSoulCallBack, LanUtil.GetLanStr((int)LanType.LAN_TYPE_CHARACTER_OPTION_GOTO), null);
                break;
            case ReqFightReslut.NotEnoughFightCount:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_NOT_ENOUGH_COUNT));
                break;
            case ReqFightReslut.NotPassed:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_NOT_PASS_INSTANCE));
                break;
        }
    }
    private void OpenRechargeSoulCallBack(bool yesOrNo)
    {
        // Only a confirm answer switches the recharge panel to its default soul group.
        if(yesOrNo)
        {
            RechargePanel script = Singleton<UIManager>.Instance.GetPanel(PanelType.ReChargeSoulPanel).GetComponent<RechargePanel>();
            if(script != null)
            {
                script.TurnDefaultBuySoulGroup();
            }
           
        }
    }

    public void OnStartFightBtnClick()
    {
        // CanStartInstance only checks; starting the fight is left to whatever handles
        // SelectEvent.
        ReqFightReslut result = Singleton<GameManager>.Instance.ActivityInstanceMgr.CanStartInstance(_id);
        switch (result)
        {
            case ReqFightReslut.NotEnoughFightCount:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_NOT_ENOUGH_COUNT));
                break;
            case ReqFightReslut.CountDown:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_IN_COUNT_DOWN));
                break;
            case ReqFightReslut.NotOpen:
                ActivityInstanceData data = Singleton<GameManager>.Instance.ActivityInstanceMgr.GetInstanceDataById(_id);
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_OPENLEVEL), data.ActivityInstanceConfig.NeedPlayerLevel));
              
                break;
            case ReqFightReslut.Success:
                if (SelectEvent != null)
                {
                    SelectEvent(_id);
                }
                break;
        }
    }

    public void OnPortraitGoClick(GameObject go)
    {
        // Clicking the portrait behaves the same as the start button.
        OnStartFightBtnClick();
    }

    private void BindEvent()
    {
        EventDelegate.Add(_oneKeyFinishBtn.onClick, OnOneKeyFinishBtnClick);
        EventDelegate.Add(_startFightBtn.onClick, OnStartFightBtnClick);

        UIEventListener.Get(portraitSp.gameObject).onClick = OnPortraitGoClick;
     
    }

    private void OnDestroy()
    {
       
    }

}
