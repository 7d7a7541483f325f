/*
 * Drives the escort preparation panel: cargo choice, star rating, star refresh buttons, soul
 * resonance slots and the start button. It listens to EscortMgr's InitEvent and
 * RefeshStartNumEvent and to its OpenClosePanel. Opening runs OnInit and then tells the embedded
 * EscortSelectCharacter to set up the team. OnInit takes the first base reward as the current
 * cargo and fills the cargo items, costs and stars, while a star refresh event redraws the costs
 * and plays a timed star animation. _curSelect holds the chosen cargo system and is what
 * GoEscortClick sends with the start request.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class EscortShowTweenPanel : MonoBehaviour
{
    public UILabel allStarCost;
    public UILabel onceStartCost;
    public UIButton allStartBtn;
    public UIButton onceBtn;

    public UILabel cargoName;
    public UILabel cargoTime;
    public UILabel cargoNum;

    public List<UISprite> starList = new List<UISprite>();
    public float starInterval = 0.2f;
    public UIButton goEscort;
    public EscortSelectCharacter selectCharacter;
    public UIEventTrigger soulResonance;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;

    public List<EscortCargoItem> escortCargoItemList;
    public UIGrid escortCargoGrid;
    private OpenClosePanel _openClosePanel;
    private TimerEvent _timer;
    /// <summary>
    /// Lookup table for cargo bag sprites; GetBagImg matches an entry on both system and star
    /// count.
    /// </summary>
    public EscorImg[] imgList;

    [Serializable]
    public struct EscorImg
    {
        public SystemType systemType;
        public string imgSprite;
        public int star;
    }

    /// <summary>
    /// Cargo system currently shown. OnInit sets it from the first base reward, and UpdateCargoInfo
    /// sets it only when that system has a base reward.
    /// </summary>
    private SystemType _curSelect;

    /// <summary>
    /// Index of the next star to light during the ShowStar animation.
    /// </summary>
    private int _starIndex;

    void Awake()
    {
        // Missing bindings are only logged in debug builds; Awake still goes on to use them.
        if (allStarCost == null
            || onceStartCost == null
            || allStartBtn == null
            || onceBtn == null
            || cargoName == null
            || cargoTime == null
            || cargoNum == null
            || goEscort == null
            || selectCharacter == null
            || soulResonance == null
            || escortCargoGrid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("EscortShowTweenPanel component not bind!");
            }
        }

        var gameMgr = Singleton<GameManager>.Instance;
        var escortMgr = gameMgr.EscortMgr;
        // OnDestroy removes these subscriptions again.
        escortMgr.InitEvent += OnInit;
        escortMgr.RefeshStartNumEvent += OnRefeshStartNum;

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        EventDelegate.Add(allStartBtn.onClick, AllStartBtnClick);
        EventDelegate.Add(onceBtn.onClick, OnceStartClick);
        EventDelegate.Add(goEscort.onClick, GoEscortClick);
        EventDelegate.Add(soulResonance.onClick, OpenSoulResonanceSelelctPanel);

        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            escortCargoItemList[i].SelectEvent += OnSelect;
        }

    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }

        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            var escortMgr = gameMgr.EscortMgr;
            escortMgr.InitEvent -= OnInit;
            escortMgr.RefeshStartNumEvent -= OnRefeshStartNum;
        }

        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            escortCargoItemList[i].SelectEvent -= OnSelect;
        }

    }

    private void OnPanelOpenStart(object param)
    {
        // Cargo and star state are set up before the team strip is initialised.
        OnInit();

        selectCharacter.InitDiscoveryCharacterStatus();
    }

    private void OnSelect(SystemType systemType)
    {
        // UpdateCargoInfo ignores systems without a base reward, but the item highlight still
        // moves to the clicked system.
        UpdateCargoInfo(systemType);
        SelectItem(systemType);
    }

    private void SelectItem(SystemType systemType)
    {
        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            var item = escortCargoItemList[i];
            // Items whose IsOpen is false are skipped and keep their current state.
            if (!item.IsOpen)
            {
                continue;
            }

            item.SelectItem(systemType);
        }

    }

    private void OnInit()
    {
        // EscortMgr events that arrive while the panel is closed are ignored.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpDateShoseCharater();
        var rewardList = Singleton<GameManager>.Instance.EscortMgr.EscortMainDetailInfo.GetRewardBase();
        // An empty reward list keeps whatever _curSelect held before and only logs a warning in
        // debug builds.
        if (rewardList.Count > 0)
        {
            _curSelect = (SystemType)rewardList[0].System;
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("baseRewardList is empty");
            }
        }

        // While _curSelect is SystemType.None, the cargo labels are left as they were.
        if (_curSelect != SystemType.None)
        {
            UpdateCargoInfo(_curSelect);
        }

        UpdateSoulResonance();
        InitSelectItem();
        SelectItem(_curSelect);

        RefeshStartNum();

        UpdateStar();
    }

    private void InitSelectItem()
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var rewardList = escortMgr.EscortMainDetailInfo.GetRewardBase();
        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            var item = escortCargoItemList[i];
            // Item i shows reward i, with a bag sprite for the current star count. Items beyond
            // the reward count are reset to None with no sprite, e.g. 2 rewards over 4 items leave
            // the last two empty.
            if (i < rewardList.Count)
            {
                var system = (SystemType)rewardList[i].System;
                var sprite = GetBagImg(system, escortMgr.EscortMainDetailInfo.StarNum);
                item.Init(system,sprite);
            }
            else
            {
                item.Init(SystemType.None, null);
            }
        }

        // Reposition lays the grid out again after the items change.
        escortCargoGrid.Reposition();
    }

    private string GetBagImg(SystemType system,int star)
    {
        // The first entry matching both system and star wins. With no match, an empty string is
        // returned and a warning is logged in debug builds.
        for (int i = 0; i < imgList.Length; i++)
        {
            var img = imgList[i];
            if (img.systemType == system&&img.star==star)
            {
                return img.imgSprite;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find BagImg system:{0} star:{1}",system,star));
        }

        return string.Empty;
    }

    private void OpenSoulResonanceSelelctPanel()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        // If no soul resonance is unlocked, only a tip is shown.
        if (gameMgr.SoulResonanceMgr.HasUnlockedSoulResonance())
        {
            var selectSoulResonanceMgr = gameMgr.SelectSoulResonanceMgr;
            // The handler added here removes itself on the first confirm or cancel. The current
            // ids are passed as the panel's parameter.
            selectSoulResonanceMgr.ConfirmSelectEvent += OnConfimSelectSoulResonance;

            Singleton<UIManager>.Instance.OpenPanel(PanelType.SoulResonanceSelectPanel, false, gameMgr.EscortMgr.SoulResonanceIds, null);
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(102051), null);
        }
    }

    private void OnConfimSelectSoulResonance(bool isConfirm)
    {
        var gameMgr = Singleton<GameManager>.Instance;
        var selectSoulResonanceMgr = gameMgr.SelectSoulResonanceMgr;
        // The unsubscribe comes before the confirm check, so a cancelled selection also detaches
        // the handler.
        selectSoulResonanceMgr.ConfirmSelectEvent -= OnConfimSelectSoulResonance;

        if (!isConfirm)
        {
            return;
        }

        // Only a confirmed choice replaces EscortMgr.SoulResonanceIds with the selection manager's
        // list; the icons are then redrawn.
        gameMgr.EscortMgr.SoulResonanceIds = gameMgr.SelectSoulResonanceMgr.SoulResonanceList;

        UpdateSoulResonance();
    }

    private void ClearTimer()
    {
        // The null check turns this into a no-op when no timer exists, so ShowStar and
        // OnUpdateRewardComplete can both call it freely.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void ShowStar()
    {
        _starIndex = 0;

        var desaturateMat = Singleton<UIManager>.Instance.DesaturateMaterial;
        // Every star is greyed first; the animation then lights them one by one.
        for (int i = 0; i < starList.Count; i++)
        {
            var star = starList[i];
            star.CustomMaterial = desaturateMat;
        }

        ClearTimer();
        // The repeat count is one more than the number of stars. OnUpdateStar lights nothing on
        // calls past the last star and only advances the index.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0f, OnUpdateStar, OnUpdateRewardComplete, starList.Count + 1, starInterval, TimeType.Unscaled);
    }

    private void OnUpdateStar()
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("_starIndex:{0}", _starIndex));
        }
        if (_starIndex < starList.Count)
        {
            starList[_starIndex].CustomMaterial = null;
        }

        _starIndex++;
    }

    private void OnUpdateRewardComplete()
    {
        // The animation lights every star, so UpdateStar afterwards greys those at or above
        // StarNum again, e.g. StarNum 3 of 5 leaves indexes 3 and 4 grey.
        ClearTimer();
        UpdateStar();
    }

    private void UpdateSoulResonance()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        // While that system is closed, the soul resonance button is hidden and the icon list is
        // not refreshed.
        if (gameMgr.SoulResonanceMgr.IsSystemOpen)
        {
            soulResonance.gameObject.SetActive(true);
            UpdateSelfSoulResonanceList();
        }
        else
        {
            soulResonance.gameObject.SetActive(false);
        }

    }

    private void UpdateSelfSoulResonanceList()
    {
        var myEscortSoulResonanceList = Singleton<GameManager>.Instance.EscortMgr.SoulResonanceIds;

        for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
        {
            // Icon i shows id i, with 0 as the second argument. Icons beyond the id count are
            // emptied, and ids beyond the icon count are not shown.
            if (i < myEscortSoulResonanceList.Count)
            {
                int id = myEscortSoulResonanceList[i];
                selfSoulResonanceIcoList[i].UpdateSoulResonance(id, 0);
            }
            else
            {
                selfSoulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }

    private void UpDateShoseCharater()
    {
        var uiMgr = Singleton<UIManager>.Instance;
        // The character select panel opens only while the escort panel itself is open.
        if (uiMgr.IsPanelOpend(PanelType.EscortPanel))
        {
            uiMgr.OpenPanel(PanelType.CharacterSelectPanel, false, null, null);
        }
    }

    /// <summary>
    /// The team selection the cargo opened (UpDateShoseCharater) closes with it.
    /// </summary>
    private void OnPanelStartClose()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The null check lets this run when no UIManager instance exists.
        if (uiMgr != null && uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uiMgr.ClosePanel(PanelType.CharacterSelectPanel, false);
        }
    }

    private void GoEscortClick()
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var result = escortMgr.ReqStartTransport(_curSelect);
        // Only these two results show tips; any other result leaves this panel unchanged.
        if (result == EscortMgr.EscortGo.NotEnoughChar)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101525), null);
        }
        else if (result == EscortMgr.EscortGo.EscoerNotEnough)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101526), null);
        }
    }

    private void OnRefeshStartNum()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        RefeshStartNum();

        ShowStar();
    }

    private void RefeshStartNum()
    {
        var maxStar = EscortMgr.GetThroughBoundedSetting().MaxStar;
        var lenght = starList.Count;
        // The UI must have exactly MaxStar star sprites; otherwise the method returns before the
        // costs, buttons, cargo items and cargo labels are updated.
        if (lenght != maxStar)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("UI start count:{0} can't match maxStar:{1}", lenght, maxStar));
            }
            return;
        }

        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var escortMainInfo = escortMgr.EscortMainDetailInfo;

        allStarCost.text = string.Format(LanUtil.GetLanStr(101096), escortMainInfo.AllStartCost);

        // When a free refresh is available, the free text replaces the once cost.
        if (escortMgr.CanFreeRefreshStar)
        {
            onceStartCost.text = LanUtil.GetLanStr(101097);
        }
        else
        {
            onceStartCost.text = string.Format(LanUtil.GetLanStr(101109), escortMainInfo.OnceCost);
        }

        // At the maximum star count both refresh buttons are disabled.
        var isMaxStar = maxStar == escortMainInfo.StarNum;
        allStartBtn.isEnabled = !isMaxStar;
        onceBtn.isEnabled = !isMaxStar;

        // The items are rebuilt because the bag sprite depends on the star count.
        InitSelectItem();

        UpdateCargoInfo(_curSelect);
    }

    private void UpdateStar()
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var escortMainInfo = escortMgr.EscortMainDetailInfo;
        var desaturateMat = Singleton<UIManager>.Instance.DesaturateMaterial;
        for (int i = 0; i < starList.Count; i++)
        {
            var star = starList[i];
            // Star i is lit when i is below StarNum, e.g. StarNum 2 lights indexes 0 and 1 and
            // greys the rest.
            star.CustomMaterial = i < escortMainInfo.StarNum ? null : desaturateMat;
        }
    }

    private void UpdateCargoInfo(SystemType systemType)
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var baseReward = escortMgr.GetBaseReward((int)systemType);
        if (baseReward == null)
        {
            return;
        }

        // _curSelect changes only after a base reward has been found.
        _curSelect = systemType;

        var instanceConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(baseReward.RewardId);
        var escortMainInfo = escortMgr.EscortMainDetailInfo;
        cargoName.text = string.Format(LanUtil.GetLanStr(101506), escortMainInfo.StarNum, LanUtil.GetLanStr(instanceConfig.ItemName));

        var strTotalTime = escortMainInfo.TotalTime.TimeToString6();
        cargoTime.text = string.Format(LanUtil.GetLanStr(101507), strTotalTime);

        // A RewardRatio above Global.TEN_THOUSAND adds a bonus scaled by INT_TO_FLOAT_FACTOR and
        // rounded up. A ratio equal to TEN_THOUSAND gives exactly RewardNum, and a bonus product
        // of 2.3 adds 3.
        var reward = baseReward.RewardNum + Mathf.CeilToInt(baseReward.RewardNum * (escortMainInfo.RewardRatio - Global.TEN_THOUSAND) * Global.INT_TO_FLOAT_FACTOR);
        if (Global.LOG)
        {
            Debug.Log(string.Format("baseReward.RewardNum :{0} RewardRatio:{1}", baseReward.RewardNum, escortMainInfo.RewardRatio));
        }

        cargoNum.text = string.Format(LanUtil.GetLanStr(101508), reward, LanUtil.GetLanStr(instanceConfig.ItemName));
    }

    private void AllStartBtnClick()
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var escortMainInfo = escortMgr.EscortMainDetailInfo;

        var message = string.Format(LanUtil.GetLanStr(101518), escortMainInfo.AllStartCost);
        // The refresh request is sent only from the yes/no callback, after the player accepts.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(message, RefreshAllStar, null, null, true);
    }

    private void RefreshAllStar(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        RefreshStar(true);
    }

    private void RefreshStar(bool upAll)
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var result = escortMgr.ReqRefreshStar(upAll);
        
        // Only a lack of soul is handled here, with the recharge notice; other results get no
        // feedback from this panel.
        if (result == EscortMgr.LevelUpStarResult.SoulNotEnough)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }

    }

    private void OnceStartClick()
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        var escortMainInfo = escortMgr.EscortMainDetailInfo;
        string message = string.Empty;
        // The confirm text is the free message when a free refresh is available, otherwise the
        // once cost.
        if (escortMgr.CanFreeRefreshStar)
        {
            message = LanUtil.GetLanStr(101097); 
        }
        else
        {
            message = string.Format(LanUtil.GetLanStr(101519), escortMainInfo.OnceCost);
        }

        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(message, RefreshOneStar, null, null, true);
    }

    private void RefreshOneStar(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        RefreshStar(false);
    }
}
