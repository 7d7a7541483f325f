/*
 * Shows the player's own assisting character, the income it has earned, and a stop-assist button
 * that stays disabled during the support cooldown. Opening the panel looks up the player's support
 * entry in GangMgr and fills the head, name, income and button. Each GangMgr support tick updates
 * the remaining minutes while the panel is open. When the cooldown has run out, the tick
 * re-enables the button and refreshes the income label.
 */
using UnityEngine;

// 我的助战角色信息面板
public class MyAssistCharacterInfo : MonoBehaviour 
{
    public CharacterHeadIcon headIcon;
    public UILabel characterName;
    public UILabel totalIncome;
    public UIButton endAssistBtn;
    public UILabel endAssistLabel;

    private OpenClosePanel _selfOpenClosePanel = null;

    void Awake()
    {
        // If any binding is missing, Awake returns before subscribing to anything, so
        // _selfOpenClosePanel stays null; OnDestroy checks for that.
        if (headIcon == null ||
            characterName == null ||
            totalIncome == null ||
            endAssistBtn == null ||
            endAssistLabel == null)
        {
            if (Global.DEBUG)
                Debug.LogError("Bind Error: bind objects can not be null.");

            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(endAssistBtn.onClick, OnStopAssist);

        Singleton<GameManager>.Instance.GangMgr.OnSelfSupportTimeTickEvent += SupportTimeTick;
    }

    void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GangMgr.OnSelfSupportTimeTickEvent -= SupportTimeTick;
        }

        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    void OnPanelStartOpen(object param)
    {
        GangManager gangManager = Singleton<GameManager>.Instance.GangMgr;
        GangSupportCharacterInfo selfBattleCharacterInfo = gangManager.GetGangSupportCharacterInfo(gangManager.SelfMemberInfo.PlayerId);
        CharacterSyncInfo baseInfo = selfBattleCharacterInfo.BaseInfo;
        headIcon.UpdateHead(baseInfo.CharacterId, baseInfo.StageLevel, baseInfo.GrowthLevel, true);
        // The config's Name is a localization key, which is resolved on the next line.
        int characterName = Singleton<ConfigManager>.Instance.Character.GetConfigById(baseInfo.CharacterId).Name;
        this.characterName.text = LanUtil.GetLanStr(characterName);
        // Income is rounded to the nearest whole number before display.
        totalIncome.text = string.Format(LanUtil.GetLanStr(4653), Mathf.RoundToInt(gangManager.TotalSupportIncome));
        UpdateCanStopAssistState();
    }

    void OnStopAssist()
    {
        // Only NotSupporting and InSupportCD show a tip; other results show nothing here.
        SupportOperationResult result = Singleton<GameManager>.Instance.GangMgr.StopSupport();
        if (result == SupportOperationResult.NotSupporting)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4612));
        }
        else if (result == SupportOperationResult.InSupportCD)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4813));
        }
    }

    void UpdateCanStopAssistState()
    {
        GangManager gangManager = Singleton<GameManager>.Instance.GangMgr;
        // Outside the cooldown the button is enabled with its normal label, and no countdown is
        // computed.
        if (!gangManager.IsSupportInCD)
        {
            endAssistBtn.isEnabled = true;
            endAssistLabel.text = LanUtil.GetLanStr(4671);
            return;
        }

        GangSetting config = Singleton<ConfigManager>.Instance.GangSetting;
        float supportTime = config.SupportCd - gangManager.SupportTime;
        endAssistBtn.isEnabled = false;
        // Remaining time is SupportCd minus SupportTime, divided by 60 and rounded up; for
        // example, 90 remaining gives 1.5, which is shown as 2.
        endAssistLabel.text = string.Format(LanUtil.GetLanStr(4670), Mathf.CeilToInt(supportTime / 60.0f));
    }

    void SupportTimeTick()
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        GangSetting config = Singleton<ConfigManager>.Instance.GangSetting;
        GangManager gangManager = Singleton<GameManager>.Instance.GangMgr;
        float supportTime = config.SupportCd - gangManager.SupportTime;
        // A positive remainder only updates the countdown text; the button state is left alone
        // until the remainder reaches zero or less.
        if (supportTime > 0)
        {
            float minute = supportTime / 60.0f;
            minute = minute <= 0 ? 1 : minute;
            endAssistLabel.text = string.Format(LanUtil.GetLanStr(4670), Mathf.CeilToInt(minute));
        }
        else 
        {
            // UpdateCanStopAssistState re-checks IsSupportInCD, and the income is shown with
            // string 5808 instead of the 4653 used on open.
            UpdateCanStopAssistState();
            totalIncome.text = string.Format(LanUtil.GetLanStr(5808), Mathf.RoundToInt(gangManager.TotalSupportIncome));
        }
    }
}
