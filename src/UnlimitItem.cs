/*
 * Shows one unlimited-fight slot and reports clicks on it. SetUnlimitInfo stores the id and picks
 * a view. A nonzero id draws the boss, the free tries or required item, and a luck progress bar
 * from UnlimitMgr data and config, while id 0 draws a locked slot. OnClick raises SelectEvent with
 * the stored id, which may be 0.
 */
using UnityEngine;

public class UnlimitItem : MonoBehaviour {
    public event Callback<int> SelectEvent;
    public PortraitController bossImg;
    public PortraitController bossBack;
    public PortraitController lockedImg;
    public GameObject noBoss;
    public UnityEngine.GameObject progressRoot;
    public UILabel labelFreeTimes;
    public UISprite progress;
    public IconController needItemIcon;
    public SystemInform hint;

    /// <summary>
    /// 0 marks an empty slot; only SetUnlimitInfo sets it.
    /// </summary>
    int _unlimitId;

    public int UnlimitId
    {
        get { return _unlimitId; }
    }

    void Start()
    {
        if (bossImg == null || noBoss == null || labelFreeTimes == null || progress == null || needItemIcon == null || 
            progressRoot == null || hint == null || bossBack == null || lockedImg == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("UnlimitItem component not bind!");
            }
        }
    }

    public void SetUnlimitInfo(int id)
    {
        _unlimitId = id;
        if (_unlimitId != 0)
        {
            UpdateActiveState();
            // The hint receives the same id, or -1 for an empty slot.
            hint.UnlimitId = id;
        }
        else
        {
            UpdateDeactiveState();
            hint.UnlimitId = -1;
        }
    }

    void UpdateActiveState()
    {
        UnlimitMgr unlimitMgr = Singleton<GameManager>.Instance.UnlimitMgr;
        UnlimitFightBaseInfo baseInfo = unlimitMgr.GetUnlimitInfo(_unlimitId);
        UnlimitFightConfig config = UnlimitMgr.GetUnlimitFightConfig(_unlimitId);
        // With free tries left, the label format gets FreeTimesLeft and config.FreeTime, e.g. 2
        // and 3; with none left, the required item icon replaces the label.
        if (baseInfo.FreeTimesLeft > 0)
        {
            needItemIcon.gameObject.SetActive(false);
            labelFreeTimes.gameObject.SetActive(true);
            labelFreeTimes.text = string.Format(LanUtil.GetLanStr(103702), baseInfo.FreeTimesLeft, config.FreeTime);
        }
        else
        {
            needItemIcon.gameObject.SetActive(true);
            labelFreeTimes.gameObject.SetActive(false);
            needItemIcon.SetIcon(config.NeedItem, 0, null);
        }
        noBoss.SetActive(false);
        bossBack.gameObject.SetActive(true);
        bossBack.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig, ResourceConfig.ResourceType.None, config.BackId);
        // BossType indexes the config's opponent list to choose the portrait character and stage.
        UnlimitFightConfig.CharacterInfo characterInfo = config.Opponent[baseInfo.BossType];
        bossImg.SetPortraitByCharacterId(characterInfo.charId, characterInfo.stage);
        progressRoot.SetActive(true);
        // The integer luck value for this id and fight count is scaled by
        // Global.INT_TO_FLOAT_FACTOR into the sprite's fill amount.
        progress.fillAmount = UnlimitMgr.GetLuckyValue(baseInfo.Id, baseInfo.FightTimes) * Global.INT_TO_FLOAT_FACTOR;
    }

    void UpdateDeactiveState()
    {
        needItemIcon.gameObject.SetActive(true);
        labelFreeTimes.gameObject.SetActive(false);
        noBoss.SetActive(true);
        // The locked portrait comes from the advance trial settings, not from this slot's config.
        int lockedImageID = AdvanceTrialMgr.GetAdvanceTrialSetting().LockedImage;
        lockedImg.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig, ResourceConfig.ResourceType.None, lockedImageID);
        bossBack.gameObject.SetActive(false);
        progressRoot.SetActive(false);
        progress.fillAmount = 0;
    }

    public void OnClick()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_unlimitId);
        }
    }
}
