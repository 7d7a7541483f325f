/*
 * Drives the soul skeleton upgrade screen: the stage badge, star row, current and next attributes,
 * upgrade materials, skill icons and a fight-power readout that rolls upward. Awake wires the
 * buttons, the OpenClosePanel open/close events, the manager events and the skill item clicks, and
 * OnDestroy removes them. At open start it takes a snapshot of the active skills, rebuilds the
 * view through OnInit and sets fight power without animation. It then listens to UIManager panel
 * events, so skill prepare effects stop while another panel is on top; close start removes that
 * listener. Manager events refresh the view only while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulSkeletonPanel : MonoBehaviour
{
    /// <summary>
    /// OnInit picks the sprite from the skeleton id divided by 100, so id 305 shows "ui_stage_3".
    /// </summary>
    public UISprite rankLevel;
    public UIGrid starParent;
    /// <summary>
    /// SetStarShowNum indexes this array up to the current skeleton's max star count, so it must
    /// hold at least that many sprites. Any sprites past that count are hidden.
    /// </summary>
    public UISprite[] starLevel;
    public UILabel powerLabel;
    public UIButton levelUpBtn;
    public UILabel levelUpLabel;
    public UILabel levelLabel;
    public UILabel levelTitle;
    public UIButton btnHome;
    public SkeletonAttribute curAttr;
    public SkeletonAttribute nextAttr;
    public UIGrid attrGrid;
    public GameObject rootTopStage;
    public GameObject rootCanUpgrade;
    public ItemIconInfo[] materialIcon;
    public UIGrid materialGrid;
    /// <summary>
    /// OnInit fills these in parallel with the skill config list by index, so there must be at
    /// least as many items as config rows.
    /// </summary>
    public SoulSkeletonSkillItem[] skillItems;
    public OpenClosePanel skeletonSkillPanel;
    public GameObject lock1;
    public GameObject lock2;
    public UILabel condition;

    public TextRoll fightPowerRoll;
    /// <summary>
    /// Passed to the TextRoll as its speed when fight power rises.
    /// </summary>
    public float increaseSpeed = 1.0f;
    /// <summary>
    /// Fires only when fight power goes up, right after the roll starts.
    /// </summary>
    public EventDelegate onFightAbilityChange = new EventDelegate();
    /// <summary>
    /// Run on a Breach change and, like onUpgradeStar, before OnInit redraws the screen.
    /// </summary>
    public List<EventDelegate> onUpgradeStage;
    public List<EventDelegate> onUpgradeStar;

    /// <summary>
    /// The last fight power shown. It is the starting value for the next roll.
    /// </summary>
    private float _preFightAbility;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Snapshot of the active skill ids. A skill counts as newly unlocked only if it is active now
    /// and absent from this snapshot.
    /// </summary>
    private List<int> _preActiveSkillList = new List<int>();

    void Awake()
    {
        if (rankLevel == null || starLevel == null || powerLabel == null || levelUpBtn == null ||
           btnHome == null || materialGrid == null || attrGrid == null || nextAttr == null ||
           rootTopStage == null || rootCanUpgrade == null || lock1 == null || lock2 == null || skeletonSkillPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogError("SoulSkeletonPanel component not bind!");
        }

        // Button clicks go to the upgrade request and to closing this panel.
        EventDelegate.Add(levelUpBtn.onClick, OnLevelUpClick);
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        SoulSkeletonMgr mgr = GameManager.Instance.SoulSkeletonMgr;
        // Each handler checks IsOpened, so events raised while the panel is closed do nothing.
        mgr.InfoChangedEvent += OnInfoChanged;
        mgr.AttributesChangedEvent += OnAttributesChanged;
        mgr.SkillStateChangeEvent += OnSkillStateChange;

        for (int i = 0; i < skillItems.Length; i++)
        {
            skillItems[i].SelectEvent += OnSelectSkill;
        }
    }

    void OnDestroy()
    {
        // Each source is checked before unsubscribing, so teardown skips any object that no longer
        // exists.
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }

        GameManager game = GameManager.Instance;
        if (game != null)
        {
            SoulSkeletonMgr mgr = game.SoulSkeletonMgr;
            mgr.InfoChangedEvent -= OnInfoChanged;
            mgr.AttributesChangedEvent -= OnAttributesChanged;
            mgr.SkillStateChangeEvent -= OnSkillStateChange;
        }

        UIManager uiMgr = UIManager.Instance;
        if (uiMgr != null)
        {
            // These handlers are added only at open start. Removing them here covers a panel
            // destroyed while still open, and removing a handler that was never added has no
            // effect in C#.
            uiMgr.OnPanelStartOpenEvent -= OnPanelOpen;
            uiMgr.OnPanelStartCloseEvent -= OnPanelClose;
        }

        for (int i = 0; i < skillItems.Length; i++)
        {
            skillItems[i].SelectEvent -= OnSelectSkill;
        }
    }

    void OnPanelStartClose()
    {
        UIManager uiMgr = UIManager.Instance;
        // Pairs with the subscription in OnPanelOpenStart, so panel stacking changes reach this
        // panel only while it is open.
        uiMgr.OnPanelStartOpenEvent -= OnPanelOpen;
        uiMgr.OnPanelStartCloseEvent -= OnPanelClose;
    }

    void OnPanelOpenStart(object param)
    {
        // The snapshot is taken before OnInit, so on open no skill differs from it. Skills
        // activated while the panel was closed therefore do not replay their unlock effect.
        ResetPreActiveSkillList();
        OnInit();

        // Shows the value directly with no roll and resets the roll baseline.
        InitFightPower();

        UIManager uiMgr = UIManager.Instance;
        uiMgr.OnPanelStartOpenEvent += OnPanelOpen;
        uiMgr.OnPanelStartCloseEvent += OnPanelClose;
    }

    void OnSkillStateChange()
    {
        if (!_openClosePanel.IsOpened)
            return;

        OnInit();
    }

    void OnPanelOpen(PanelType type)
    {
        // Once this panel is no longer the top one, every prepare effect stops. OnPanelClose
        // starts them again when this panel returns to the top.
        if (UIManager.Instance.GetTopOpenedPanel() != _openClosePanel.PanelType)
        {
            SetSkillEffect(false);
        }
    }

    void OnPanelClose(PanelType type)
    {
        if (UIManager.Instance.GetTopOpenedPanel() == _openClosePanel.PanelType)
        {
            SetSkillEffect(true);
        }
    }

    void ResetPreActiveSkillList()
    {
        _preActiveSkillList.Clear();
        _preActiveSkillList.AddRange(GameManager.Instance.SoulSkeletonMgr.SkeletonInfo.activeSkillList);
    }

    void OnSelectSkill(int skillId)
    {
        skeletonSkillPanel.Open(false, skillId);
    }

    void OnLevelUpClick()
    {
        AlertMgr alert = AlertMgr.Instance;
        SoulSkeletonMgr.SoulSkeletonResult result = GameManager.Instance.SoulSkeletonMgr.OnLevelUpCommand();
        // Only MaxLevel and NotMaterial show a tip here. Any other result shows nothing from this
        // method.
        switch (result)
        {
            case SoulSkeletonMgr.SoulSkeletonResult.MaxLevel:
                alert.OpenSimpleTips(LanUtil.GetLanStr(4376));
                break;
            case SoulSkeletonMgr.SoulSkeletonResult.NotMaterial:
                alert.OpenSimpleTips(LanUtil.GetLanStr(4377));
                break;
        }
    }

    void OnInfoChanged(SoulSkeletonMgr.ChangeType type)
    {
        if (!_openClosePanel.IsOpened)
            return;

        // The stage-breach and star-upgrade hooks run first, and the full redraw follows in both
        // cases.
        if (type == SoulSkeletonMgr.ChangeType.Breach)
        {
            EventDelegate.Execute(onUpgradeStage);
        }
        else if (type == SoulSkeletonMgr.ChangeType.Upgrade)
        {
            EventDelegate.Execute(onUpgradeStar);
        }

        OnInit();
    }

    void OnInit()
    {
        if (!_openClosePanel.IsOpened)
            return;

        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
        List<SpiritSkeletonSkillsConfig> configList = ConfigManager.Instance.SkeletonSkillsConfig.ConfigList;
        for (int i = 0; i < configList.Count; i++)
        {
            int skillId = configList[i].Skillid;
            // Example: snapshot {1, 2} and active {1, 2, 3}. Only skill 3 gets isUnlock true and
            // plays its unlock effect. The snapshot is then retaken, so the next refresh does not
            // play it again.
            bool isUnlock = skeletonMgr.SkeletonInfo.activeSkillList.Contains(skillId) && !_preActiveSkillList.Contains(skillId);
            skillItems[i].initValue(skillId, isUnlock);
        }
        ResetPreActiveSkillList();

        int curId = skeletonMgr.CurSoulSkeletonId;
        // Integer division drops the last two digits, so ids 300 to 399 share one stage sprite.
        rankLevel.spriteName = string.Format("ui_stage_{0}", curId / 100);

        SetStarShowNum();
        SetLockState();
        SetAttribute();
    }

    void SetAttribute()
    {
        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
        int curId = skeletonMgr.CurSoulSkeletonId;
        curAttr.Init(curId);
        int nextId = skeletonMgr.GetNextSkeletonId(curId);
        // An equal next id marks the top stage. The next attributes, materials and condition text
        // are then skipped, and the top-stage root is shown in their place.
        bool canUpgrade = !(curId == nextId);
        if (canUpgrade)
        {
            nextAttr.gameObject.SetActive(true);
            nextAttr.Init(nextId);
            rootCanUpgrade.SetActive(true);
            rootTopStage.SetActive(false);
            SetMaterial();
            SetLevelCondition();
        }
        else
        {
            nextAttr.gameObject.SetActive(false);
            rootTopStage.SetActive(true);
            rootCanUpgrade.SetActive(false);
        }

        // Repositions after nextAttr is shown or hidden, so the grid closes or opens the gap.
        attrGrid.Reposition();
    }

    void SetLevelCondition()
    {
        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
        bool isMaxStar = skeletonMgr.IsMaxStar(skeletonMgr.CurSoulSkeletonId);
        bool hasPreActiveSkill = skeletonMgr.HasPreActiveSkill();
        // A pending skill takes priority over max star. In that case only the level label depends
        // on max star; otherwise one of two complete text sets is chosen by max star.
        if (hasPreActiveSkill)
        {
            condition.text = LanUtil.GetLanStr(4374);
            levelUpLabel.text = LanUtil.GetLanStr(4370);
            levelLabel.text = isMaxStar ? LanUtil.GetLanStr(4368) : LanUtil.GetLanStr(4369);
            levelTitle.text = LanUtil.GetLanStr(101511);
        }
        else if (isMaxStar)
        {
            condition.text = LanUtil.GetLanStr(101562);
            levelUpLabel.text = LanUtil.GetLanStr(101563);
            levelLabel.text = LanUtil.GetLanStr(4368);
            levelTitle.text = LanUtil.GetLanStr(101564);
        }
        else
        {
            condition.text = LanUtil.GetLanStr(4375);
            levelUpLabel.text = LanUtil.GetLanStr(4371);
            levelLabel.text = LanUtil.GetLanStr(4369);
            levelTitle.text = LanUtil.GetLanStr(101512);
        }
    }

    void SetLockState()
    {
        GameManager game = GameManager.Instance;
        // lock1 follows ownership of the normal month card, and lock2 follows whether the Dead
        // skill is active.
        lock1.SetActive(!game.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Normal));
        lock2.SetActive(!game.SoulSkeletonMgr.IsSkillActive(SoulSkeletonMgr.SkillType.Dead));
    }

    void InitFightPower()
    {
        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
        float fightPower = skeletonMgr.GetCurFightPower(skeletonMgr.CurSoulSkeletonId);
        powerLabel.text = Mathf.CeilToInt(fightPower).ToString();
        _preFightAbility = fightPower;
    }

    void OnAttributesChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateFightPowerRoll();
    }

    void UpdateFightPowerRoll()
    {
        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
        float fightPower = skeletonMgr.GetCurFightPower(skeletonMgr.CurSoulSkeletonId);
        // Example: 1200 to 1350 rolls the label from 1200 up to 1350 and fires
        // onFightAbilityChange. 1350 to 1300 simply shows 1300 with no roll.
        if (fightPower <= _preFightAbility)
        {
            InitFightPower();
        }
        else
        {
            fightPowerRoll.UpdateAttibute(Mathf.CeilToInt(fightPower), null, increaseSpeed, Mathf.CeilToInt(_preFightAbility));
            onFightAbilityChange.Execute();
        }

        // The baseline is stored in both branches, so the next change compares against the value
        // now shown.
        _preFightAbility = fightPower;
    }

    void SetSkillEffect(bool isShow)
    {
        for (int i = 0; i < skillItems.Length; i++)
        {
            skillItems[i].UpdatePrepareEffect(isShow);
        }
    }

    void SetMaterial()
    {
        // All icons are hidden first and then one is enabled per required material, so leftover
        // icons from a stage that needed more items disappear.
        foreach (ItemIconInfo info in materialIcon)
        {
            info.gameObject.SetActive(false);
        }

        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
        SkeletonRighteousnessConfig config = SoulSkeletonMgr.GetSkeletonRighteousnessConfig(skeletonMgr.CurSoulSkeletonId);
        ItemNeed[] iNeed = config.UpGoldNum;
        for (int i = 0; i < iNeed.Length; i++)
        {
            ItemNeed item = iNeed[i];
            int count = ItemUtil.GetItemCount(item.id);
            materialIcon[i].gameObject.SetActive(true);
            // Passes both the owned count and the required count, so the icon can show one against
            // the other.
            materialIcon[i].SetItem(item.id, count, item.count, null, 0);
        }

        materialGrid.Reposition();
    }

    void SetStarShowNum()
    {
        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
        int curStar = skeletonMgr.CurStar;
        int maxStar = skeletonMgr.GetMaxStarById(skeletonMgr.CurSoulSkeletonId);

        Material gray = UIManager.Instance.DesaturateMaterial;
        int i = 0;
        for (; i < maxStar; i++)
        {
            var sprite = starLevel[i];
            // Stars with index below curStar stay in color. Example: curStar 2 and maxStar 5 gives
            // stars 0 and 1 in color and stars 2 to 4 grayed.
            sprite.CustomMaterial = (i <= curStar - 1) ? null : gray;
            sprite.gameObject.SetActive(true);
        }

        // i continues from maxStar, so only the sprites beyond this skeleton's star count are
        // hidden.
        for (; i < starLevel.Length; i++)
        {
            starLevel[i].gameObject.SetActive(false);
        }

        starParent.Reposition();
    }

    void OnOpenMainPanel()
    {
        var mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            // Nothing happens if the main scene UI manager is absent.
            mainSceneUIMgr.ClosePanel(PanelType.SoulSkeletonPanel);
        }
    }
}
