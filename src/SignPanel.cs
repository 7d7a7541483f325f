/*
 * Shows the current month's sign-in calendar, the sign and replenish buttons, and the month's
 * reward character. Awake sets a static instance so that SignDayItem clicks can call OnSignClick
 * and OnReplenish. UpdatePanel runs on open, on sign info changes and when sign info is received.
 * It recomputes the month length and the missed-day count, fills a pool of day cells cloned from
 * the template, then sets labels, replenish state and the reward portrait. Soul changes and
 * resign-permission changes redo only the replenish section.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SignPanel : MonoBehaviour {
    /// <summary>
    /// Set at the end of Awake and only when every binding is present, so it stays null otherwise.
    /// </summary>
    private static SignPanel _instance;
    public UILabel titleLbl;
    public UILabel labTitle;
    public UILabel labReplenishCount;
    public UILabel labSignCount;
    public UISprite imgCostIcon;
    public UILabel labCostNum;
    public UISprite imgOwnIcon;
    public UILabel labOwnNum;
    public PortraitController imgBigPlayer;
    public UILabel charNameLbl;
    public UIButton btnSign;
    public UILabel labSignText;
    public UIButton btnReplenish;
    public SignDayItem templetItem;
    public UIGrid dayItemGrid;
    public UIScrollView scrollView;

    private OpenClosePanel _openClosePanel;

    private bool _isSignedToday;
    private int _maxDayNum;
    /// <summary>
    /// The number of missed days: days before today that are not signed.
    /// </summary>
    private int _replenishNum;
    private bool _isCanReplenish;
    private bool _isShowVipTips;

    /// <summary>
    /// Comes from SignMgr.CurDate, so the month and day follow the manager's date.
    /// </summary>
    private DateTime _curDate;

    private List<SignDayItem> _dayItems = new List<SignDayItem>();

    public static SignPanel Instance {
        get { return _instance; }
    }

    void Awake() {
        if (labTitle == null || labReplenishCount == null || imgCostIcon == null || labCostNum == null || imgOwnIcon == null || labOwnNum == null || btnSign == null || labSignText == null || btnReplenish == null || dayItemGrid == null || scrollView == null || templetItem == null) {
            if (Global.DEBUG) {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(btnSign.onClick, OnSignClick);
        EventDelegate.Add(btnReplenish.onClick, OnReplenish);

        GameManager gameMgr = Singleton<GameManager>.Instance;
        SignMgr signMgr = gameMgr.Sign;
        signMgr.OnSignInfoChangeEvent += OnSignInfoChange;
        signMgr.OnReceiveSignInfoMessageEvent += OnReceiveSignInfo;
        signMgr.OnSetCanResignBySoulEvent += OnSetCanResignBySoul;

		gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        _instance = this;
    }

	private void OnDestroy () 
	{
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            SignMgr signMgr = gameMgr.Sign;
            signMgr.OnSignInfoChangeEvent -= OnSignInfoChange;
            signMgr.OnReceiveSignInfoMessageEvent -= OnReceiveSignInfo;
            signMgr.OnSetCanResignBySoulEvent -= OnSetCanResignBySoul;
			gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
	}

    private void OnPanelStartOpen(object param) {
        UpdatePanel(true);
    }

    private void OnSignInfoChange() {
        // IsSignChange is passed as isSign so that the newly signed cell plays its effect.
        UpdatePanel(false, Singleton<GameManager>.Instance.Sign.IsSignChange);
    }

    private void UpdatePanel(bool isFromOpen, bool isSign = false) {
        if (_openClosePanel.IsOpened == false) {
            return;
        }

        SignMgr signMgr = Singleton<GameManager>.Instance.Sign;

        _isSignedToday = signMgr.IsSignedToday;
        _curDate = signMgr.CurDate;

        int day = _curDate.Day;

        // Taking the first of the month, adding one month and subtracting one day gives the last
        // day. A 30-day month yields _maxDayNum 30.
        DateTime endDate = new DateTime(_curDate.Year, _curDate.Month, 1);
        endDate = endDate.AddMonths(1).AddDays(-1);

        _maxDayNum = endDate.Day;
        // Example: day 12, SignedDays 8, not signed today gives 12 - 8 - 1 = 3. Once today is
        // signed, nothing is subtracted for today.
        _replenishNum = day - signMgr.SignedDays - (_isSignedToday ? 0 : 1);

        labSignCount.text = string.Format(LanUtil.GetLanStr(1004), signMgr.SignedDays, _maxDayNum);

        SignDayItem tempDayItem; //天物品
        int i = 0;
        int len = _dayItems.Count;
        // Reuses cells in order and clones the template only past the pool size. Cells beyond the
        // month's length are hidden by the next loop.
        for (; i < _maxDayNum; i++) {
            if (i < len) {
                tempDayItem = _dayItems[i];
            } else {
                tempDayItem = (SignDayItem)Instantiate(templetItem, templetItem.transform.position, templetItem.transform.rotation);
                tempDayItem.transform.parent = dayItemGrid.transform;
                tempDayItem.transform.localScale = templetItem.transform.localScale;
                _dayItems.Add(tempDayItem);
            }
            tempDayItem.UpdateData(_curDate.Month, i + 1, isSign, day);
            tempDayItem.gameObject.SetActive(true);
        }
        for (; i < len; i++) {
            tempDayItem = _dayItems[i];
            tempDayItem.gameObject.SetActive(false);
        }
        dayItemGrid.Reposition();

        // The view scrolls on open and on received info, but not on ordinary sign changes.
        if (isFromOpen) {
            ScrollToNextSignItem();
        }

        labTitle.text = string.Format(LanUtil.GetLanStr(2701), _curDate.Month);
		titleLbl.text = string.Format(LanUtil.GetLanStr(2701), _curDate.Month);

        btnSign.isEnabled = !_isSignedToday;
        labSignText.text = _isSignedToday ? LanUtil.GetLanStr(2705) : LanUtil.GetLanStr(2704);

        UpdateReplenish();

        UpdateCharacterReward();
    }

    private void ScrollToNextSignItem() {
        SignMgr signMgr = Singleton<GameManager>.Instance.Sign;
        int maxPerLine = dayItemGrid.maxPerLine;
        // Example: SignedDays 10, 5 per line and cellHeight 100 give offsetY (10/5)*102 = 204. 31
        // days give maxMoveY 7*102 = 714. A clip height of 400 gives min(204, 314) - 64 = 140.
        float offsetY = (signMgr.SignedDays / dayItemGrid.maxPerLine) * (dayItemGrid.cellHeight + 2f);
        float maxMoveY = (dayItemGrid.cellHeight + 2f) * Mathf.CeilToInt(_maxDayNum / (float)maxPerLine);
        float scrollHeight = scrollView.panel.baseClipRegion.w;
        Vector3 pos = Vector3.zero;
        pos.y = Mathf.Min(offsetY, maxMoveY - scrollHeight) - 64f;
        SpringPanel.Begin(scrollView.gameObject, pos, 20);
    }

    private void UpdateReplenish() {
        SignMgr signMgr = Singleton<GameManager>.Instance.Sign;
        // Every sign setting lookup in this panel uses config id 1.
        SignInSetting signSetting = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
        int soul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        // A missed day is made up, for souls, once today is signed (the day after the signed ones, as SignDayItem marks it).
        _isCanReplenish = signMgr.CanResignBySoul && _isSignedToday && _replenishNum > 0;
        labReplenishCount.text = _replenishNum.ToString();
        labCostNum.text = signSetting.Soul.ToString();
        // The cost turns to the locked colour when the player's soul is below the replenish cost.
        labCostNum.color = soul >= signSetting.Soul ? Global.UNLOCKED_COLOR : Global.LOCKED_COLOR;
        labOwnNum.text = soul.ToString();
        btnReplenish.isEnabled = _isCanReplenish;
    }


    private void UpdateCharacterReward() {
        SignInSetting signIDS = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
        // Indexed by month minus one, so January reads entry 0.
        int charIDS = signIDS.RewardCharacter[_curDate.Month - 1];
        CharacterConfig nufChar = Singleton<ConfigManager>.Instance.Character.GetConfigById(charIDS);
        // If the character is not configured, the previous name and portrait stay on screen.
        if (nufChar == null) {
            return;
        }
        charNameLbl.text = LanUtil.GetLanStr(nufChar.Name);
        int nCurGrowth = ExceedGrowthMgr.GetDefaultGrowthLevel(charIDS);
        imgBigPlayer.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, nufChar.ResourceId, 0, 0, false);
    }

    public void OnSignClick() {
        // The sign request uses true and the replenish request uses false. Once today is signed, a
        // click does nothing.
        if (!_isSignedToday) {
            ScrollToNextSignItem();
            Singleton<GameManager>.Instance.Sign.ReqSignMessage(true);
        }
    }

    public void OnReplenish() {
		SignInSetting signSetting = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
		Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(159988), signSetting.Soul), ReplenishAlterCallback, null, null, true);
    }

    /// <summary>
    /// Soul is checked again when the player confirms, because the amount may differ from when the
    /// dialog opened.
    /// </summary>
    private void ReplenishAlterCallback(bool yes) {
        if (yes) {
            SignInSetting signSetting = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
            if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < signSetting.Soul) {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
                return;
            }

            ScrollToNextSignItem();
            Singleton<GameManager>.Instance.Sign.ReqSignMessage(false);
        }
    }

    public void OnOpenMainPanel() {
        MainSceneUIManager sceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (sceneMgr != null) {
            sceneMgr.ClosePanel(PanelType.SignPanel);
        }
    }

    public void OnHelpClick() {
        OpenClosePanel helpPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.HelpPanel);
        if (helpPanel != null) {
            helpPanel.GetComponent<HelpPanel>().SetContent(LanUtil.GetLanStr(2706));
        }
    }

    private void OnReceiveSignInfo() {
		UpdatePanel(true);
    }

    //玩家灵魂改变后需要调用
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue) {
        // Only soul affects this panel, and only its replenish section.
        if (_openClosePanel.IsOpened == false || type != PlayerAttributeType.Soul) {
            return;
        }
        UpdateReplenish();
    }

    //设置灵魂补签
    private void OnSetCanResignBySoul() {
        // Redoes only the replenish section, which depends on CanResignBySoul.
        if (_openClosePanel.IsOpened == false) {
            return;
        }
        UpdateReplenish();
    }
}
