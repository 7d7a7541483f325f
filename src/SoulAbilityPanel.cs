/*
 * Shows the selected character's soul abilities as a pool of SoulAbilityItem rows, along with a
 * skill point display and a one-key upgrade-all flow. Awake hides the grid's first child and keeps
 * it as the row template. It then subscribes to the OpenClosePanel and to character, soul ability,
 * skill point and player attribute events, and OnDestroy removes those subscriptions. Opening the
 * panel with a character id rebuilds every row through UpdateSoulAbility(int), which also records
 * _curCharId. Later events for that character refresh either all rows or, through
 * _soulAbilityItemDic, a single row. The skill point countdown handler stays attached only from
 * panel open until close starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魂技面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SoulAbilityPanel : MonoBehaviour
{
    public UIGrid soulAbilityItemGrid;  //魂技表现
    public SkillPoint skillPoint;       //技能点
    public UIScrollView uiScrollView;

    private Transform _gridTransform;
    private SoulAbilityItem _templateItem;
    /// <summary>
    /// Row items in grid order. Index 0 is the template, and entries are only ever added, so the
    /// pool grows to the largest skill count shown so far.
    /// </summary>
    private List<SoulAbilityItem> _soulAbilityItemList;
    /// <summary>
    /// Maps each soul ability id to the visible row showing it. It is rebuilt on every full refresh
    /// so that per-skill change events reach the right row.
    /// </summary>
    private Dictionary<int, SoulAbilityItem> _soulAbilityItemDic;
    
    /// <summary>
    /// Buffer reused for each refresh, holding the current character's displayable skills, sorted
    /// before rows are assigned.
    /// </summary>
    private List<ActiveInfo> _soulAbilityIdList = new List<ActiveInfo>();
    
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Character whose skills are on screen. It is set only after that character's config is found,
    /// and it is used to drop events about other characters.
    /// </summary>
    private int _curCharId;
    /// <summary>
    /// True while OnSkillPointTimeChange is attached to the countdown event, so it is only detached
    /// when it was actually attached.
    /// </summary>
    private bool _isRegistSkillPointTime;

    private void Awake()
    {
        // A missing binding stops setup here. _templateItem then stays null and no events are
        // subscribed, so the panel never fills in.
        if (soulAbilityItemGrid == null ||
            skillPoint == null || 
            uiScrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulAbilityPanel bind error");
            }
            return;
        }
        
        _gridTransform = soulAbilityItemGrid.transform;
        if (_gridTransform.childCount == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulAbility item grid should contains at least 1 item!");
            }
            return;
        }
        // The grid's first child becomes the row template. It is renamed "0", hidden, and kept as
        // the first pooled item so that it gets reused as a row.
        _templateItem = _gridTransform.GetChild(0).GetComponent<SoulAbilityItem>();
        if (_templateItem == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulAbility item should contains SoulAbility component!");
            }
            return;
        }
        GameObject templateObj = _templateItem.gameObject;
        templateObj.name = "0";
        templateObj.SetActive(false);

        _soulAbilityItemList = new List<SoulAbilityItem> {_templateItem};

        _soulAbilityItemDic = new Dictionary<int, SoulAbilityItem>();
        
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;

        GameManager gameMgr = GameManager.Instance;

        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;

        gameMgr.SoulAbilityMgr.OnSoulAbilityChangeEvent += UpdateSoulAbility;
        gameMgr.SoulAbilityMgr.OnSkillPointChangeEvent += UpdateSkillPoint;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

	void OnDestroy()
	{
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
	        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -=
	            OnSelectCharacter;
	        
            gameMgr.SoulAbilityMgr.OnSoulAbilityChangeEvent -= UpdateSoulAbility;
            gameMgr.SoulAbilityMgr.OnSkillPointChangeEvent -= UpdateSkillPoint;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -=
                OnPlayerAttributeChanged;

            // The countdown subscription only exists if the panel was open when it was destroyed,
            // which is why the flag is checked.
            if (_isRegistSkillPointTime)
            {
                gameMgr.SoulAbilityMgr.OnSkillPointTimeChangeEvent -=
                    OnSkillPointTimeChange;
                _isRegistSkillPointTime = false;
            }
        }
	}

    /// <summary>
    /// The open parameter carries the character id. A null parameter leaves the rows unchanged and
    /// attaches no countdown handler.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        if (param == null)
        {
            return;
        }
        int charId = Convert.ToInt32(param);
        
        UpdateSoulAbility(charId);
        skillPoint.UpdateSkillPoint();

        // Attached here and detached in OnCloseStart, so the countdown display only refreshes
        // while the panel is showing.
        GameManager.Instance.SoulAbilityMgr.OnSkillPointTimeChangeEvent +=
            OnSkillPointTimeChange;
        _isRegistSkillPointTime = true;
        
        uiScrollView.ResetPosition();
    }

    /// <summary>
    /// 开始关闭界面时的回调
    /// </summary>
    private void OnCloseStart()
    {
        if (_isRegistSkillPointTime)
        {
            GameManager.Instance.SoulAbilityMgr.OnSkillPointTimeChangeEvent -=
                OnSkillPointTimeChange;
        }
        _isRegistSkillPointTime = false;
    }

    /// <summary>
    /// A gold change while the panel is open refreshes every row of the current character, because
    /// gold affects each upgrade. All other attribute types are ignored.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // 只监听金币的变化
        if (type != PlayerAttributeType.Gold)
        {
            return;
        }

        UpdateSoulAbility(_curCharId);
    }

    /// <summary>
    /// 一键全部升级
    /// </summary>
    private void OnAllUpBtn()
    {
        // Checks run in a fixed order, and each one ends the flow with a message. Without the free
        // privilege card, a card is requested. If CanOneKeyUpAll is false, a dialog leading to
        // recharge is shown. Zero total gold means nothing is left to upgrade. Too little gold
        // shows the required amount. Only after all of these does a confirm dialog lead to
        // OnConfirmUpAll.
        GameManager gameMgr = GameManager.Instance;
        SoulAbilityMgr mgr = gameMgr.SoulAbilityMgr;
        bool canUpAll = mgr.CanOneKeyUpAll;

        if (!gameMgr.MonthCardMgr.IsUsedFreePrivilegeCard)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(
                LanUtil.GetLanStr(129394));
            gameMgr.MonthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }

        if (!canUpAll)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(
                LanUtil.GetLanStr(129377), OnOpenRecharge);
            return;
        }

	    // 所需技能点和金币
	    int needSkillPoint = 0;
	    // GetAllSoulAllSoulAbilityUpMoney fills needSkillPoint and isOwnerSkillPoint through ref.
	    // They start at 0 and true, and after the call they hold the manager's results.
	    bool isOwnerSkillPoint = true;
	    // 全部升满所需金币
	    int allNeedGold = mgr.GetAllSoulAllSoulAbilityUpMoney(
	                        ref needSkillPoint, ref isOwnerSkillPoint);

	    if (allNeedGold == 0)
	    {
	        // When no gold is needed, the tip shown depends on whether isOwnerSkillPoint came back
	        // true.
	        if (isOwnerSkillPoint)
	        {
	            Singleton<AlertMgr>.Instance.OpenSimpleTips(
	                LanUtil.GetLanStr(2410));
	        }
	        else
	        {
	            Singleton<AlertMgr>.Instance.OpenSimpleTips(
	                LanUtil.GetLanStr(129391));
	        }
	        return;
	    }
	    
        if (allNeedGold > gameMgr.MainPlayer.PlayerInfo.Gold)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(
	                string.Format(LanUtil.GetLanStr(129386), allNeedGold));
            return;
        }

        // There are two confirm texts. If the needed points are below the current SkillPoint, only
        // the points and gold are shown. Otherwise the shortfall and a soul cost are added. For
        // example, needing 30 points with 20 held gives needRecharge 10, and needing exactly 20
        // with 20 held also takes the second branch, with needRecharge 0.
        if (needSkillPoint < mgr.SkillPoint)
        {
            string tempStr = string.Format(LanUtil.GetLanStr(129387), 
	                    needSkillPoint, allNeedGold);
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(
	                    tempStr, OnConfirmUpAll);
        }
        else
        {
            int needSoul = mgr.GetAllSoulAllSoulAbilityUpSoul(needSkillPoint);

            int needRecharge = needSkillPoint - mgr.SkillPoint;
            string tempStr = string.Format(LanUtil.GetLanStr(129388), 
                    needSkillPoint, needRecharge, needSoul);
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(
                tempStr, OnConfirmUpAll);
        }
    }

    /// <summary>
    /// Upgrades only on a yes answer. A SkillPointNotEngough result opens the recharge notice, and
    /// any other result shows nothing here.
    /// </summary>
    private void OnConfirmUpAll(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }
        
        UpgradeSoulAbilityResult result = 
                GameManager.Instance.SoulAbilityMgr.UpAllSoulAbility();
        if (result == UpgradeSoulAbilityResult.SkillPointNotEngough)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    /// <summary>
    /// On yes, opens recharge for the commodity tied to the privilege month card.
    /// </summary>
    private void OnOpenRecharge(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }
        
        // 打开特权卡
        int commodityId = GameManager.Instance.MonthCardMgr.GetMonthCard(
            MonthCard.MonthCardType.Privilege).CommodityId;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(commodityId);
    }

    /// <summary>
    /// 更新魂力
    /// </summary>
    private void UpdateSkillPoint()
    {
        // Skill point changes are skipped while the panel is closed, because OnPanelStartOpen
        // refreshes the display when the panel opens.
        if (_openClosePanel.IsOpened)
        {
            skillPoint.UpdateSkillPoint();
        }
    }

    /// <summary>
    /// 更新魂力倒计时
    /// </summary>
    private void OnSkillPointTimeChange()
    {
        skillPoint.UpdateSkillPointTime();
    }

    /// <summary>
    /// 升级一项魂技
    /// </summary>
    /// <param name="charId">角色Id</param>
    /// <param name="soulAbilityId">魂技Id</param>
    /// <param name="type">变化类型</param>
    private void UpdateSoulAbility(int charId, int soulAbilityId, 
	                                    SoulAbilityChange type)
    {
        // Per-skill update path. Events for another character, or for a skill that has no visible
        // row, are dropped.
        if (charId != _curCharId)
        {
            return;
        }
        SoulAbilityItem item = null;
        if (_soulAbilityItemDic.TryGetValue(soulAbilityId, out item))
        {
            item.UpdateSoulAbility(charId, soulAbilityId, type);
        }
    }

    private void OnSelectCharacter(int charId, SelectState state)
    {
        // Only a Select of a different character, made while the panel is open in the Normal show
        // type, rebuilds the rows and resets the scroll position.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != 
            SelectCharacterShowType.Normal)
        {
            return;
        }

        if (state != SelectState.Select)
        {
            return;
        }

        if (charId == _curCharId)
        {
            return;
        }
        
        UpdateSoulAbility(charId);
        
        uiScrollView.ResetPosition();
    }

    /// <summary>
    /// Sort key that pairs a skill id with whether the character has already activated that skill.
    /// </summary>
    public struct ActiveInfo
    {
        public int id;
        public bool isActive;
    }
    
    /// <summary>
    /// Sorts active skills first, with each group in ascending id order. For example, active ids 5
    /// and 2 with inactive ids 7 and 1 sort as 2, 5, 1, 7.
    /// </summary>
    private static int SortItem(ActiveInfo a, ActiveInfo b)
    {
        if (a.isActive && b.isActive)                   // 都激活了用ID排序
        {
            return a.id < b.id ? -1 : 1;
        }
        else if (a.isActive || b.isActive)
        {
            return a.isActive ? -1 : 1;                 // 激活了在前
        }
        return a.id < b.id ? -1 : 1;                    // 都没激活，用ID排序
    }

    /// <summary>
    /// 更新魂技
    /// </summary>
    /// <param name="charId">角色Id</param>
    private void UpdateSoulAbility(int charId)
    {
        // Full rebuild for one character: filter and sort its skills, grow the pool if needed,
        // then bind rows in sorted order. An unknown character id returns before _curCharId
        // changes, so the previous rows stay on screen.
        if (_templateItem == null)
        {
            return;
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        
        CharacterConfig charConfig = configMgr.Character.GetConfigById(
            charId);
        if (charConfig == null)
        {
            return;
        }

        _curCharId = charId;
        
        _soulAbilityIdList.Clear();

        int[] soulAbilityIds = charConfig.SoulAbilityId;
        // Skills whose required equipLevel is above MaxPlayerLevel from global setting 1 are left
        // out of the list entirely.
        int playerLv = configMgr.GlobalSetting.GetConfigById(
                1).MaxPlayerLevel;
        SoulAbilityMgr mgr = GameManager.Instance.SoulAbilityMgr;
        for (int i = 0; i < soulAbilityIds.Length; i++)
        {
            int soulAbilityId = soulAbilityIds[i];
            int needPlayerLv = configMgr.SoulAbility.GetConfigById(
                soulAbilityId).ActivateCondition.equipLevel;
            if (needPlayerLv > playerLv)
            {
                continue;
            }
            
            // A skill counts as active when the manager holds an info record for this character
            // and skill id.
            bool isActive = mgr.FindSoulAbilityInfo(charId, 
                                                soulAbilityId) != null;
            ActiveInfo info = new ActiveInfo
            {
                id = soulAbilityId, isActive = isActive
            };
            _soulAbilityIdList.Add(info);
        }

        _soulAbilityIdList.Sort(SortItem);

        int length = _soulAbilityIdList.Count;
        int itemCount = _soulAbilityItemList.Count;
        // The pool grows by cloning the template. Each clone is named by its index, parented to
        // the grid, and given unit scale and the template's local rotation. Clones copy the
        // template's inactive state, and the binding loop below activates the ones that are used.
        if (itemCount < length)
        {
            // 复制模板
            Transform templateTrans = _templateItem.transform;
            for (int i = itemCount; i < length; i++)
            {
                SoulAbilityItem item = Instantiate(_templateItem,
                    templateTrans.position, templateTrans.rotation)
                                                as SoulAbilityItem;
                item.gameObject.name = i.ToString();
                Transform itemTrans = item.transform;
                itemTrans.parent = _gridTransform;
                itemTrans.localScale = Vector3.one;
                itemTrans.localRotation = templateTrans.localRotation;
                _soulAbilityItemList.Add(item);
            }
        }

        // Rows past the sorted count are hidden, and each used row is bound and registered by id.
        // Ids must be distinct for a character, because Dictionary.Add throws on a repeated key.
        _soulAbilityItemDic.Clear();
        for (int i = 0; i < _soulAbilityItemList.Count; i++)
        {
            SoulAbilityItem item = _soulAbilityItemList[i];
            if (i >= length)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.gameObject.SetActive(true);
                item.UpdateSoulAbility(
                    charId, _soulAbilityIdList[i].id, 
                    SoulAbilityChange.None);
                _soulAbilityItemDic.Add(_soulAbilityIdList[i].id, item);
            }
        }
        
        // Requests a new grid layout, since the number and visibility of rows may have changed.
        soulAbilityItemGrid.repositionNow = true;
    }
}
