/*
 * Panel for raising a character's growth level past its normal cap. It shows current and next head
 * icons, stars, and base and equipment growth ratios, plus the items the step costs. The upgrade
 * button is enabled only when the character meets the basic requirement. It is opened with a
 * character id, and refreshes when another unlocked character is selected or when pending popups
 * are cancelled. Clicking upgrade checks CanExceedGrowth, asks for confirmation listing the costs,
 * then calls ExceedGrowth. The manager's success event opens the effect panel and schedules a
 * refresh after growthLevelUpdateDelay. _timer holds that pending refresh, and every refresh
 * cancels it first.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class ExceedGrowthUpPanel : MonoBehaviour {
    public CharacterHeadIcon curGrowthLevelHead;
    public GrowthLevelStars curGrowthLevelStars;
    public UILabel curBaseGrowthRatioLab;
    public UILabel curEquipGrowthRatioLab;
    public CharacterHeadIcon nextGrowthLevelHead;
    public GrowthLevelStars nextGrowthLevelStars;
    public UILabel nextBaseGrowthRatioLab;
    public UILabel nextEquipGrowthRatioLab;

    public UIGrid headGrid;
    public GameObject headArrow;
    public UILabel upCondtionNoticeLab;

    public ItemIconInfo templateItem;
    public UIGrid itemGrid;
    public GameObject maxLevelNoticeLab;
    public UIButton upgradeBtn;

    /// <summary>
    /// Pool of cost-item icons cloned from templateItem; it only grows, and unused icons are
    /// hidden.
    /// </summary>
    private List<ItemIconInfo> _needItemList;

    public OpenClosePanel growthUpEffectPanel;

    /// <summary>
    /// Seconds between a successful exceed and the info refresh, measured in unscaled time by the
    /// timer.
    /// </summary>
    public float growthLevelUpdateDelay = 5.5f;

    private OpenClosePanel _openClose;
    private TimerEvent _timer;
    /// <summary>
    /// The character shown; set on open and on a valid selection, and read by every refresh and by
    /// the upgrade actions.
    /// </summary>
    private int _charId;

    void Awake () {
        if(curGrowthLevelHead == null || curGrowthLevelStars == null || curBaseGrowthRatioLab == null ||
            curEquipGrowthRatioLab == null || 
            nextGrowthLevelHead == null || nextGrowthLevelStars == null || nextBaseGrowthRatioLab == null ||
            nextEquipGrowthRatioLab == null || 
            upCondtionNoticeLab == null ||
            templateItem == null || itemGrid == null || upgradeBtn == null || growthUpEffectPanel == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("ExceedGrowthUpPanel bind error");
            }
            // Returning here skips all subscriptions and leaves _needItemList null.
            return;
        }

        _needItemList = new List<ItemIconInfo>();
        templateItem.gameObject.SetActive(false);
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(upgradeBtn.onClick, OnUpgradeGrowthLevel);

        // The notice shows the base and equipment limits from the setting with id 1, formatted
        // once at startup.
        var setting = Singleton<ConfigManager>.Instance.ExceedGrowthSetting.GetConfigById(1);
        upCondtionNoticeLab.text = string.Format(LanUtil.GetLanStr(105001), setting.BaseExceedLimit, setting.EquipmentExceedLimit);

        var gameMgr = Singleton<GameManager>.Instance;
        gameMgr.ExceedGrowthMgr.OnExceedGrowthEvent += OnCharacterExceedGrowth;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;

        var uiMgr = Singleton<UIManager>.Instance;
        uiMgr.CancelDelayShowPopEvent += OnCancelDelayShowPop;
    }
    void OnDestroy() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr != null) {
            gameMgr.ExceedGrowthMgr.OnExceedGrowthEvent -= OnCharacterExceedGrowth;
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
        }

        UIManager uiMgr = Singleton<UIManager>.Instance;
        if(uiMgr != null) {
            uiMgr.CancelDelayShowPopEvent -= OnCancelDelayShowPop;
        }
    }

    void OnPanelStartOpen(object param) {
        // Convert.ToInt32 turns a null parameter into 0.
        _charId = System.Convert.ToInt32(param);
        UpdateGrowthLevelInfo();
    }
    void OnCancelDelayShowPop() {
        // Popup cancellation only redraws while this panel is open.
        if(!_openClose.IsOpened) return;
        UpdateGrowthLevelInfo();
    }

    void UpdateGrowthLevelInfo() {
        // Cancels any delayed refresh, so a pending timer from an earlier exceed cannot redraw
        // after this one.
        CancelTimer();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        Character character = gameMgr.MainPlayer.GetCharacterById(_charId);
        curGrowthLevelHead.UpdateHead(_charId, character.Stage, character.GrowthLevel, true);
        curGrowthLevelStars.SetGrowthLevelStar(character.GrowthLevel);
        curBaseGrowthRatioLab.text = string.Format(LanUtil.GetLanStr(18), Character.GetGrowthRatio(character.Stage, character.GrowthLevel));
        // The equipment ratio is taken from the character's first equipment entry.
        Equipment equipment = character.EquipmentList[0];
        curEquipGrowthRatioLab.text = string.Format(LanUtil.GetLanStr(18), Equipment.GetGrowthRatio(equipment.Stage, equipment.GrowthLevel));

        bool isCharSatisfyCondition = gameMgr.ExceedGrowthMgr.IsMeetExceedGrowthBasicRequirement(character) == CharacterExceedGrowthResult.CharacterBasicSuccess;
        upCondtionNoticeLab.color = isCharSatisfyCondition ?  Color.white : Color.red;
        // The button and the notice colour follow the basic requirement, but a max-level character
        // is disabled again below.
        upgradeBtn.isEnabled = isCharSatisfyCondition;

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        ExceedGrowthSetting setting = configMgr.ExceedGrowthSetting.GetConfigById(1);
        // With GrowthLevel 4 and MaxGrowthLevel 5, level 5 is previewed and its costs listed; at
        // level 5 the next level 6 exceeds the max, so the max-level notice replaces the preview.
        int nextGrowthLevel = character.GrowthLevel + 1;
        if(nextGrowthLevel <= setting.MaxGrowthLevel) {
            headArrow.gameObject.SetActive(true);
            nextGrowthLevelHead.gameObject.SetActive(true);
            nextGrowthLevelHead.UpdateHead(_charId, character.Stage, nextGrowthLevel, true);
            nextGrowthLevelStars.SetGrowthLevelStar(nextGrowthLevel);
            headGrid.repositionNow = true;

            nextBaseGrowthRatioLab.gameObject.SetActive(true);
            nextEquipGrowthRatioLab.gameObject.SetActive(true);
            nextBaseGrowthRatioLab.text = string.Format(LanUtil.GetLanStr(18), Character.GetGrowthRatio(character.Stage, nextGrowthLevel));
            nextEquipGrowthRatioLab.text = string.Format(LanUtil.GetLanStr(18), Equipment.GetGrowthRatio(equipment.Stage, equipment.GrowthLevel + 1));

            maxLevelNoticeLab.gameObject.SetActive(false);
            itemGrid.gameObject.SetActive(true);
            // The costs listed are those for moving up from the current growth level.
            UpdateCostItem(gameMgr.ExceedGrowthMgr.GetExceedGrowthCostItems(_charId, character.GrowthLevel));
        } else {
            headArrow.gameObject.SetActive(false);
            nextGrowthLevelHead.gameObject.SetActive(false);
            headGrid.repositionNow = true;

            nextBaseGrowthRatioLab.gameObject.SetActive(false);
            nextEquipGrowthRatioLab.gameObject.SetActive(false);

            maxLevelNoticeLab.gameObject.SetActive(true);
            itemGrid.gameObject.SetActive(false);
            // Disables the button at max level even when the basic requirement passed above.
            upgradeBtn.isEnabled = false;
        }
    }
    void UpdateCostItem(List<RewardItem> needItems) {
        // Clones only the icons still missing. For example, 1 pooled icon and 3 cost items create
        // 2 clones under itemGrid.
        if(_needItemList.Count < needItems.Count) {
            int createCount = needItems.Count - _needItemList.Count;
            Transform trans = templateItem.transform;
            for(int i = 0; i < createCount; i++) {
                ItemIconInfo item = GameObject.Instantiate(templateItem, trans.position, trans.rotation) as ItemIconInfo;
                Transform childTrans = item.transform;
                childTrans.parent = itemGrid.transform;
                childTrans.localScale = Vector3.one;
                childTrans.localRotation = trans.localRotation;
                _needItemList.Add(item);
            }
        }

        // The first needItems.Count icons are shown with each item's id and count; the remaining
        // pooled icons are hidden.
        for(int i = 0; i < _needItemList.Count; i++) {
            ItemIconInfo itemIcon = _needItemList[i];
            if(i < needItems.Count) {
                itemIcon.gameObject.SetActive(true);
                itemIcon.SetItemEx(needItems[i].itemId, needItems[i].itemCount, 0);
            } else {
                itemIcon.gameObject.SetActive(false);
            }
        }

        itemGrid.repositionNow = true;
    }

    /// <summary>
    /// Ignores exceed events for other characters or while the panel is closed.
    /// </summary>
    void OnCharacterExceedGrowth(int characterId) {
        if(_charId != characterId || !_openClose.IsOpened) return;
        growthUpEffectPanel.Open(false, _charId, null);
        CancelTimer();
        // The info is redrawn only after the delay, through the unscaled timer kept in _timer.
        _timer = Singleton<TimerEventMgr>.Instance.Add(growthLevelUpdateDelay, UpdateGrowthLevelInfo, TimeType.Unscaled);
    }
    void CancelTimer() {
        if(_timer != null) {
            _timer.Cancel();
            _timer = null;
        }
    }

    void OnSelectCharacterChanged(int charId, SelectState state) {
        if(!_openClose.IsOpened ||
            Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.Normal ||
            state != SelectState.Select)  return;

        Character c = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        // Locked characters are skipped, so the panel keeps showing the previous character.
        if(!c.IsUnlocked) return;

        _charId = charId;
        UpdateGrowthLevelInfo();
    }

    void OnUpgradeGrowthLevel() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        Character character = gameMgr.MainPlayer.GetCharacterById(_charId);
        // Only CanExceedGrowth opens the confirm dialog with the cost list, and ItemNotEnough
        // shows a tip; any other result does nothing.
        CharacterExceedGrowthResult result = gameMgr.ExceedGrowthMgr.CanExceedGrowth(character);
        if(result == CharacterExceedGrowthResult.CanExceedGrowth) {
            List<RewardItem> costItemList = gameMgr.ExceedGrowthMgr.GetExceedGrowthCostItems(_charId, character.GrowthLevel);
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(105009), costItemList, OnConfirmUpGrowthLevel, null, null, true);
        } else if(result == CharacterExceedGrowthResult.ItemNotEnough) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(105002), null);
        }
    }
    void OnConfirmUpGrowthLevel(bool yesOrNo) {
        if(!yesOrNo) return;

        // Success is not handled here; the redraw comes through OnCharacterExceedGrowth when the
        // manager raises its event.
        CharacterExceedGrowthResult res = Singleton<GameManager>.Instance.ExceedGrowthMgr.ExceedGrowth(_charId);
        if(res == CharacterExceedGrowthResult.ItemNotEnough) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(105002), null);
        }
    }
}
