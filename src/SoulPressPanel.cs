/*
 * Runs the soul-press upgrade panel. When the panel opens, it fills in the upgrade cost icons and
 * the attribute views, preloads a preview of the fighting character, and starts a timer that calls
 * Tick until the preview model has loaded. After loading, assignments to CurStage drive the view:
 * each one removes the old stage's actor effect, writes ShowStage to the manager, refreshes the
 * navigation and time label, and adds the new stage's effect. The Pre and Next buttons work only
 * after loading. While the panel is open, manager change and cooldown events refresh it. Closing
 * cancels the timer, resets CurStage to 0 and closes the preview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulPressPanel : MonoBehaviour
{
    /// <summary>
    /// The centre and original local positions are swapped in by UpdateAttr (at max level) and by
    /// UpdateSoulEffect (when a stage other than the real one is shown).
    /// </summary>
    public Vector3 curAttrCenterPos;
    public Vector3 curAttrOriginlPos;
    public Vector3 labelTimeCenterPos;
    public Vector3 labelTimeOriginlPos;
    public SoulPressStar soulPressStar = null;
    public SoulPressAttribute curAttr = null;
    public SoulPressAttribute nextAttr = null;
    public UIGrid gridReward = null;
    public UILabel labelEffectTime = null;
    public UILabel labelNeedStage = null;
    public UIButton btnNext = null;
    public UIButton btnPre = null;
    public UILabel labelNext = null;
    public UILabel labelUpgradeDes = null;
    public UILabel labelUpgradeDes1 = null;
    public UILabel labelLoadCharacter = null;
    public UILabel labelNeedCharacterStage;
    public HelpPanel helpPanel = null;
    public SoulPressSkillItem btnSkill1 = null;
    public SoulPressSkillItem btnSkill2 = null;
    /// <summary>
    /// Run by OnOnSoulPressChange. A change of type UpgradeStar fires onUpgradeStar; every other
    /// change type fires onUpgradeStage.
    /// </summary>
    public List<EventDelegate> onUpgradeStar = null;
    public List<EventDelegate> onUpgradeStage = null;
    public GameObject canUpgradeRoot;
    public GameObject notCanUpgradeRoot;

    /// <summary>
    /// Holds the icons found under gridReward in Awake. It grows when a config needs more cost
    /// items than there are icons. Entry 0 must exist because it becomes the clone template.
    /// </summary>
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    private ItemIconInfo _rewardIcon;
    public UIButton btnUpgrade;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Set while the panel waits for the preview model. Clear cancels it and sets it back to null.
    /// </summary>
    private TimerEvent _tickTimer;
    /// <summary>
    /// A value of 0 means no stage is shown and no stage effect is on the preview actor. Change it
    /// only through CurStage so effects stay paired.
    /// </summary>
    private int _curStage;
    /// <summary>
    /// Guards OnPre and OnNext so that stages can't be browsed before the preview model exists.
    /// </summary>
    private bool _isCharacterLoaded;
    private OpenClosePanel _rechargePanel;

    /// <summary>
    /// Setting the current value does nothing. Example from 2 to 3: the stage 2 effect is removed,
    /// _curStage becomes 3, ShowStage becomes 3, UpdateSoulEffect(3) runs, and the stage 3 effect
    /// is added. Setting 0 only removes the old effect and returns, so ShowStage keeps its last
    /// value.
    /// </summary>
    private int CurStage
    {
        get
        {
            return this._curStage;
        }
        set
        {
            if (this._curStage == value)
            {
                return;
            }

            int preStage = this._curStage;
            // Stage 0 never had an effect applied, so there is nothing to remove.
            if (preStage != 0)
            {
                this.UpdateActorAttactEffct(preStage, ActorEffectUpdateMode.Remove);
            }
            this._curStage = value;
            if (this._curStage == 0)
            {
                return;
            }
            SoulPressMgr soulPressMgrTemp = Singleton<GameManager>.Instance.SoulPressMgr;
            soulPressMgrTemp.ShowStage = this._curStage;
            this.UpdateSoulEffect(this._curStage);

            // At stage 1, once the manager reports lost efficacy, the effect is not re-added.
            // OnSoulPressCDTime removes it when the countdown ends.
            bool isCurLose = (this._curStage == 1) && soulPressMgrTemp.IsLoseEfficacy;
            if (!isCurLose)
            {
                this.UpdateActorAttactEffct(this._curStage, ActorEffectUpdateMode.Add);
            }
        }
    }

    private void Awake()
    {
        // Missing bindings are only logged, and only in debug builds. Awake still goes on and uses
        // these fields.
        if (this.soulPressStar == null ||
            this.btnUpgrade == null ||
            this.gridReward == null ||
            this.labelNeedStage == null ||
            this.labelNeedCharacterStage == null ||
            this.curAttr == null ||
            this.nextAttr == null ||
            this.labelEffectTime == null ||
            this.btnNext == null ||
            this.btnPre == null ||
            this.labelNext == null ||
            this.labelUpgradeDes == null ||
            this.canUpgradeRoot == null ||
            this.notCanUpgradeRoot == null ||
            this.labelUpgradeDes1 == null ||
            this.labelLoadCharacter == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulPressPanel component not bind!");
            }
        }

        this._openClosePanel = this.GetComponent<OpenClosePanel>();
        this._openClosePanel.OnOpenStartEvent += this.OnPanelStartOpen;
        this._openClosePanel.OnCloseStartEvent += this.OnPanelCloseStart;
        this.gridReward.GetComponentsInChildren<ItemIconInfo>(this._rewardList);
        this._rewardIcon = this._rewardList[0];

        EventDelegate.Add(this.btnUpgrade.onClick, this.OnUpgrade);
        EventDelegate.Add(this.btnPre.onClick, this.OnPre);
        EventDelegate.Add(this.btnNext.onClick, this.OnNext);

        GameManager gameMgrTemp = Singleton<GameManager>.Instance;
        SoulPressMgr soulPressMgrTemp = gameMgrTemp.SoulPressMgr;
        soulPressMgrTemp.OnSoulPressChangeEvent += this.OnOnSoulPressChange;
        soulPressMgrTemp.OnSoulPressCDTimeEvent += this.OnSoulPressCDTime;

        // If the recharge panel opens while this panel is open, this panel is closed through
        // OpenMainPanel.
        this._rechargePanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ReChargeSoulPanel);
        this._rechargePanel.OnOpenStartEvent += OnRechargePanelOpen;
    }

    private void OnPre()
    {
        if (!this._isCharacterLoaded)
        {
            return;
        }

        // The lower bound of 1 keeps browsing from reaching 0, which would mean the view is
        // cleared.
        if (this.CurStage > 1)
        {
            this.CurStage--;
        }
    }

    private void OnNext()
    {
        if (!this._isCharacterLoaded)
        {
            return;
        }

        int curStage = Singleton<GameManager>.Instance.SoulPressMgr.CurStage;

        int showStage = this.CurStage;
        bool isMax = showStage == SoulPressMgr.GetSoulSuppressSetting().MaxStage;
        // The shown stage can go one step past the real stage. Example: with real stage 3, Next
        // moves 3 to 4; at 4 the check 4 <= 3 fails. A shown stage equal to MaxStage also stops
        // it.
        if (showStage <= curStage && !isMax)
        {
            this.CurStage++;
        }
    }

    private void OnDestroy()
    {
        // GameManager may already be gone during teardown, so the unsubscription is guarded.
        GameManager gameMgrTemp = Singleton<GameManager>.Instance;
        if (gameMgrTemp != null)
        {
            gameMgrTemp.SoulPressMgr.OnSoulPressChangeEvent -= this.OnOnSoulPressChange;
            gameMgrTemp.SoulPressMgr.OnSoulPressCDTimeEvent -= this.OnSoulPressCDTime;
        }
        if (this._openClosePanel != null)
        {
            this._openClosePanel.OnOpenStartEvent -= this.OnPanelStartOpen;
            this._openClosePanel.OnCloseStartEvent -= this.OnPanelCloseStart;
        }
        if (this._rechargePanel != null)
        {
            this._rechargePanel.OnOpenStartEvent -= this.OnRechargePanelOpen;
        }
    }

    private void OnRechargePanelOpen(object param)
    {
        if (!this._openClosePanel.IsOpened)
        {
            return;
        }

        this.OpenMainPanel();
    }

    private void OnOnSoulPressChange(SoulPressChangeType type)
    {
        // Changes that arrive while the panel is closed are ignored. OnPanelStartOpen rebuilds the
        // view on the next open.
        if (!this._openClosePanel.IsOpened)
        {
            return;
        }

        this.UpdateUpgradeCostItem();
        this.UpdateAttr();
        // Jumps the view back to the real stage. The setter swaps the actor effect and the
        // navigation for it.
        this.CurStage = Singleton<GameManager>.Instance.SoulPressMgr.CurStage;
        this.UpdateSkill();
        if (type == SoulPressChangeType.UpgradeStar)
        {
            EventDelegate.Execute(this.onUpgradeStar);
        }
        else
        {
            EventDelegate.Execute(this.onUpgradeStage);
        }
    }

    /// <summary>
    /// ShowStage is reset to the real stage before the preload so the preview is built for it.
    /// charStage stays 0 when the fighting character is not found.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        this.UpdateUpgradeCostItem();
        this.UpdateAttr();

        this.soulPressStar.Init();

        GameManager gameMgrTemp = Singleton<GameManager>.Instance;
        int fightCharId = gameMgrTemp.Mission.FightingCharacter;
        int charStage = 0;
        Character fightChar = gameMgrTemp.MainPlayer.FindCharacterById(fightCharId);
        if (fightChar != null)
        {
            charStage = fightChar.Stage;
        }
        gameMgrTemp.SoulPressMgr.ShowStage = gameMgrTemp.SoulPressMgr.CurStage;

        CharacterPreviewManager charPreviewMgr = SceneSingleton<CharacterPreviewManager>.Instance;
        charPreviewMgr.PreloadCharacter(fightCharId, charStage, gameMgrTemp.SoulPressMgr.ShowStage, true, ResourcePriority.High,
            CharacterPreviewManager.PreviewType.SoulPress);

        // Tick polls the preview manager. PreviewCharacter cancels this timer through Clear once
        // the model is loaded.
        this._tickTimer = Singleton<TimerEventMgr>.Instance.Add(0, this.Tick, 0, 0.2f, TimeType.Unscaled);
        if (!charPreviewMgr.IsCharacterLoaded)
        {
            this.labelLoadCharacter.gameObject.SetActive(true);
        }

        // Sets up the navigation and label for the real stage right away. CurStage itself stays 0
        // until the model loads.
        this.UpdateSoulEffect(gameMgrTemp.SoulPressMgr.ShowStage);
        this.UpdateSkill();
    }

    private void UpdateSkill()
    {
        this.btnSkill1.Init();
        this.btnSkill2.Init();
    }

    private void OnPanelCloseStart()
    {
        // Clear runs first so that setting CurStage to 0 removes the stage effect while the
        // preview still exists. ClosePreview comes after it.
        this.Clear();

        this.ClosePreview();
    }

    private void ClosePreview()
    {
        CharacterPreviewManager charPreviewMgr = SceneSingleton<CharacterPreviewManager>.Instance;
        if (charPreviewMgr != null)
        {
            charPreviewMgr.ClosePreview();
        }
    }

    /// <summary>
    /// Also called from PreviewCharacter, where it stops polling and leaves CurStage at 0. That way
    /// the following assignment is never skipped as an equal value.
    /// </summary>
    private void Clear()
    {
        if (this._tickTimer != null)
        {
            this._tickTimer.Cancel();
            this._tickTimer = null;
        }

        this.CurStage = 0;

        this._isCharacterLoaded = false;
    }

    private void Tick()
    {
        this.PreviewCharacter();
    }

    private void PreviewCharacter()
    {
        CharacterPreviewManager charPreviewMgr = SceneSingleton<CharacterPreviewManager>.Instance;
        // Returns on each tick until the model is loaded. After that it shows the model once and
        // applies ShowStage.
        if (!charPreviewMgr.IsCharacterLoaded)
        {
            return;
        }

        this.Clear();

        this.labelLoadCharacter.gameObject.SetActive(false);
        charPreviewMgr.PreviewCharacter();
        this._isCharacterLoaded = true;

        this.CurStage = Singleton<GameManager>.Instance.SoulPressMgr.ShowStage;
    }

    private void OnSoulPressCDTime()
    {
        // Only the stage 1 view shows a countdown, so cooldown ticks for other shown stages are
        // ignored.
        if (!this._openClosePanel.IsOpened || this.CurStage != 1)
        {
            return;
        }

        this.UpdateDisbaleTime();
        // Once no effect time is left, the stage 1 actor effect is removed from the preview.
        if (Singleton<GameManager>.Instance.SoulPressMgr.EffectLeftTime == 0)
        {
            this.UpdateActorAttactEffct(this.CurStage, ActorEffectUpdateMode.Remove);
        }
    }

    private void UpdateDisbaleTime()
    {
        SoulPressMgr soulPressMgr = Singleton<GameManager>.Instance.SoulPressMgr;
        float time = soulPressMgr.EffectLeftTime;
        // The remaining time is cut to whole seconds before formatting. A time of zero or less
        // shows a separate text instead.
        if (time > 0)
        {
            string timeStr = ((int)time).FormatPassedTime1();
            this.labelEffectTime.text = string.Format(LanUtil.GetLanStr(4365), timeStr);
        }
        else
        {
            this.labelEffectTime.text = LanUtil.GetLanStr(4366);
        }
    }

    /// <summary>
    /// The Next button is hidden at the real stage plus one, or at the real stage when that is max.
    /// Example with real stage 3 and max 9: Pre is hidden at 1 and Next is hidden at 4. Skill
    /// buttons show only at the real stage.
    /// </summary>
    private void UpdateSoulEffect(int curSelectStage)
    {
        int curCharStage = Singleton<GameManager>.Instance.SoulPressMgr.CurStage;

        this.btnPre.gameObject.SetActive(curSelectStage != 1);
        bool curStageMax = curCharStage == SoulPressMgr.GetSoulSuppressSetting().MaxStage;
        int condition = curStageMax ? curCharStage : curCharStage + 1;
        this.btnNext.gameObject.SetActive(curSelectStage != condition);

        bool isCurSelect = curSelectStage == curCharStage;
        this.btnSkill1.gameObject.SetActive(isCurSelect);
        this.btnSkill2.gameObject.SetActive(isCurSelect);

        this.labelEffectTime.transform.localPosition = isCurSelect ? this.labelTimeOriginlPos : this.labelTimeCenterPos;
        // The countdown is shown only when both the real stage and the shown stage are 1.
        // Otherwise the text carries the shown stage, plus the real stage when the real stage is
        // below max.
        if (curCharStage == 1 && curSelectStage == 1)
        {
            this.UpdateDisbaleTime();
        }
        else if (curStageMax)
        {
            this.labelEffectTime.text = string.Format(LanUtil.GetLanStr(4379), curSelectStage);
        }
        else
        {
            this.labelEffectTime.text = string.Format(LanUtil.GetLanStr(4367), curSelectStage, curCharStage);
        }
    }

    private void UpdateActorAttactEffct(int stage, ActorEffectUpdateMode mode)
    {
        CharacterPreviewManager charPreviewMgr = SceneSingleton<CharacterPreviewManager>.Instance;
        charPreviewMgr.UpdateActorEffect(stage, mode);
    }

    private void UpdateUpgradeCostItem()
    {
        int curId = Singleton<GameManager>.Instance.SoulPressMgr.CurSoulPressId;
        SoulSuppressConfig configTemp = SoulPressMgr.GetSoulSuppressConfig(curId);
        // i is shared by both loops. The first loop fills one icon per cost item, cloning icons
        // when needed; the second hides the icons left over. Example: 2 costs and 3 icons means
        // icons 0 and 1 are set and icon 2 is hidden.
        int i = 0;

        ItemNeed[] itemCostArr = configTemp.NeedItem;
        for (int costCount = itemCostArr.Length; i < costCount; ++i)
        {
            ItemNeed item = itemCostArr[i];
            ItemIconInfo icon = this.GetItemIcon(i);
            int itemCount = ItemUtil.GetItemCount(item.id);
            icon.SetItem(IconSystemId.Item, item.id, itemCount, item.count, null);
        }
        for (int rewardItemCount = this._rewardList.Count; i < rewardItemCount; ++i)
        {
            this._rewardList[i].gameObject.SetActive(false);
        }
        this.gridReward.Reposition();

        int needUpStage = configTemp.UpLevelNum;
        // The total stage over all characters is compared with the config's UpLevelNum. Color 13
        // is used when the total meets it, 14 otherwise.
        int curCharStage = Singleton<GameManager>.Instance.MainPlayer.GetAllCharactersStage();
        int colorId = curCharStage >= needUpStage ? 13 : 14;
        this.labelNeedStage.text = string.Format(LanUtil.GetLanStr(5908), curCharStage, needUpStage);
        this.labelNeedStage.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorId);
    }

    private void UpdateAttr()
    {
        SoulPressMgr soulPressMgr = Singleton<GameManager>.Instance.SoulPressMgr;
        curAttr.Init(soulPressMgr.Attributes);
        nextAttr.Init(soulPressMgr.NextAttributes);

        // At max star, the labels switch to the stage-up texts and the character stage requirement
        // is shown.
        bool isCurMaxStar = soulPressMgr.IsCurMaxStar;
        this.labelNext.text = isCurMaxStar ? LanUtil.GetLanStr(4368) : LanUtil.GetLanStr(4369);

        this.labelUpgradeDes.text = isCurMaxStar ? LanUtil.GetLanStr(4370) : LanUtil.GetLanStr(4371);
        this.labelUpgradeDes1.text = isCurMaxStar ? LanUtil.GetLanStr(4374) : LanUtil.GetLanStr(4375);
        this.labelNeedCharacterStage.gameObject.SetActive(isCurMaxStar);

        // At max level, the upgrade section and the next-attribute view are hidden, and the
        // current attributes move to the centre position.
        bool isMaxLevel = soulPressMgr.IsMaxLevel;
        this.canUpgradeRoot.SetActive(!isMaxLevel);
        this.notCanUpgradeRoot.SetActive(isMaxLevel);
        this.curAttr.transform.localPosition = isMaxLevel ? this.curAttrCenterPos : this.curAttrOriginlPos;

        if (isMaxLevel)
        {
            this.labelNext.gameObject.SetActive(false);
            this.nextAttr.gameObject.SetActive(false);
        }
        else
        {
            this.labelNext.gameObject.SetActive(true);
            this.nextAttr.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// An index beyond the list clones the template at the template's world position, puts it under
    /// the same parent with the same local scale, and appends it. The next index then maps straight
    /// onto it. Every returned icon is activated, because an earlier refresh may have hidden it.
    /// </summary>
    private ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo icon = null;
        if (index < this._rewardList.Count)
        {
            icon = this._rewardList[index];
        }
        else
        {
            var trans = this._rewardIcon.transform;
            icon = UnityEngine.Object.Instantiate(this._rewardIcon, trans.position, trans.rotation) as ItemIconInfo;
            icon.transform.parent = trans.parent;
            icon.transform.localScale = trans.localScale;
            this._rewardList.Add(icon);
        }
        icon.gameObject.SetActive(true);

        return icon;
    }

    private void OnUpgrade()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SoulPressMgr soulMgr = gameMgr.SoulPressMgr;
        // Only these two failure results show a prompt here. Any other result shows nothing from
        // this method.
        SoulPressUpResult result = soulMgr.UpgradeSoulPress();

        if (result == SoulPressUpResult.StageNotEnough)
        {
            //Tips: 主角色阶别不足，无法提升
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4376));
        }
        else if (result == SoulPressUpResult.ItemNotEnough)
        {
            alertMgr.OpenYesOrNoPanel(LanUtil.GetLanStr(4378), this.OnRechargeCallBack);
        }
    }

    private void OnRechargeCallBack(bool yesOrNo)
    {
        // Declining the prompt does nothing.
        if (!yesOrNo)
        {
            return;
        }

        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SoulPressMgr soulMgr = gameMgr.SoulPressMgr;

        //战灵不足，这里活动到充值界面
        int goodId = SoulPressMgr.GetSoulSuppressConfig(soulMgr.CurSoulPressId).CostCommodityId;
        NormalCommodity normalCommodity = gameMgr.RechargeMgr.GetNormalCommodity(goodId);
        if (normalCommodity != null)
        {
            // Closes this panel before opening the recharge view only when the commodity exists
            // and has not expired. Otherwise a tip is shown and the panel stays open.
            if (normalCommodity.IsExpiry)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4377));
            }
            else
            {
                this.OpenMainPanel();
                Singleton<AlertMgr>.Instance.OpenRechargeSoul(goodId);
            }
        }
        else
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101108));
        }
    }

    public void OpenHelpPanel()
    {
        this.helpPanel.SetContent(LanUtil.GetLanStr(101107));
    }

    /// <summary>
    /// Closes this panel through the scene UI manager, if one exists. The recharge flow and
    /// OnRechargePanelOpen both use it.
    /// </summary>
    public void OpenMainPanel()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.SoulPressPanel);
        }
    }
}
