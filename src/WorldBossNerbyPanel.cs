/*
 * Drives the world boss waiting view: gold and soul buff purchase buttons with their prices, a
 * countdown before the fight, the fight time left, and a button that opens the rank panel. Opening
 * this panel refreshes every display and re-enables both buff buttons. After that, the manager's
 * init and tick events and player gold or soul changes update it, and each is ignored while the
 * panel is closed. A purchase goes from button to confirmation dialog to ReqBuyBuff; a synchronous
 * not-enough result shows a tip, and later failures arrive through BuffBuyFaildEvent, which can
 * disable buttons until the next open.
 */
using UnityEngine;

public class WorldBossNerbyPanel : MonoBehaviour {

    /// <summary>
    /// This is subtracted from the rounded-up open time, so the shown countdown reaches zero and
    /// hides while this many seconds still remain.
    /// </summary>
    private const int ABOUT_TO_START_LIMIT = 3;
    public UIButton btnSoulBuff;
    public UIButton btnGoldBuff;
    public UILabel labelSoulPrice;
    public UILabel labelGoldPrice;
    public UIButton btnShowRank;
    public UILabel labelFightTime;
    public UILabel labelPrepareTime;
    public UIButton btnQuit;

    public OpenClosePanel rankPanel;

    private OpenClosePanel _openClosePanel;
    private GameObject labelPrepareTimeParent;

    void Awake() {
        // Missing bindings are only logged in debug builds; setup continues either way.
        if (btnSoulBuff == null || btnGoldBuff == null || labelGoldPrice == null || labelSoulPrice == null
            || btnShowRank == null || rankPanel == null || labelFightTime == null || labelPrepareTime == null
            || btnQuit == null) {
            if (Global.DEBUG) {
                Debug.LogError("WorldBossBattleRankPanel component not bind!");
            }
        }
        // The label's parent is cached so the whole countdown group can be shown or hidden
        // together.
        labelPrepareTimeParent = labelPrepareTime.gameObject.transform.parent.gameObject;
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        rankPanel.OnOpenStartEvent += OnRankStartOpen;
        rankPanel.OnCloseStartEvent += OnRankStartClose;

        btnSoulBuff.onClick.Add(new EventDelegate(BuySoulBuff));
        btnGoldBuff.onClick.Add(new EventDelegate(BuyGoldBuff));
        btnShowRank.onClick.Add(new EventDelegate(OnShowRank));

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.WorlBossMgr.InitEvent += OnInit;
        gameMgr.WorlBossMgr.TickEvent += OnTick;
        gameMgr.WorlBossMgr.BuffBuyFaildEvent += OnBuffBuyFaild;

        // Fight time is set once at creation, before the panel is first opened.
        SetFightLeftTime();
    }

    void OnDestroy() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.WorlBossMgr.InitEvent -= OnInit;
            gameMgr.WorlBossMgr.TickEvent -= OnTick;
            gameMgr.WorlBossMgr.BuffBuyFaildEvent -= OnBuffBuyFaild;
        }
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        if (rankPanel != null) {
            rankPanel.OnOpenStartEvent -= OnRankStartOpen;
            rankPanel.OnCloseStartEvent -= OnRankStartClose;
        }
    }
    private void OnOpenStart(object param) {
        SetPrice();
        SetOpenLeftTime();
        SetFightLeftTime();
        EnabledGoldButton();
        EnabledSoulButton();
    }

    /// <summary>
    /// The rank button is hidden while the rank panel is open and shown again when it starts
    /// closing.
    /// </summary>
    private void OnRankStartOpen(object param) {
        btnShowRank.gameObject.SetActive(false);
    }
    
    private void OnRankStartClose() {
        btnShowRank.gameObject.SetActive(true);
    }

    private void OnShowRank() {
        rankPanel.OpenPanel();
    }

    private void OnInit() {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        SetPrice();
    }

    private void OnTick() {
        if (!_openClosePanel.IsOpened) {
            return;
        }

        SetOpenLeftTime();
        // Fight time is refreshed only on a tick where the open countdown reads exactly zero;
        // before that the label keeps its last value.
        if (Singleton<GameManager>.Instance.WorlBossMgr.OpenLeftTime == 0f) {
            SetFightLeftTime();
        }
    }

    private void SetFightLeftTime() {
        float leftTime = Singleton<GameManager>.Instance.WorlBossMgr.FightLeftTime;
        labelFightTime.text = StringBuilderExtension.TimeToString3(leftTime);
    }

    private void SetOpenLeftTime() {
        WorldBossMgr mgr = Singleton<GameManager>.Instance.WorlBossMgr;
        // Example: an OpenLeftTime of 7.2 rounds up to 8, so 5 is shown. At 3.0 or below, showTime
        // is 0 or negative and the group is hidden, as it also is whenever CanShowOpenLeftTime is
        // false.
        int showTime = Mathf.CeilToInt(mgr.OpenLeftTime) - ABOUT_TO_START_LIMIT;
        if (showTime > 0 && mgr.CanShowOpenLeftTime()) {
            labelPrepareTimeParent.SetActive(true);
            labelPrepareTime.text = showTime.ToString();
        } else {
            labelPrepareTimeParent.SetActive(false);
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue) {
        // Only gold and soul changes matter, since they decide the price colors.
        if (!_openClosePanel.IsOpened ||
            (type != PlayerAttributeType.Soul && type != PlayerAttributeType.Gold)) {
            return;
        }

        SetPrice();
    }

    private void OnSoulBuff(bool yesOrNo) {
        // A refusal in the confirmation dialog sends no request.
        if (!yesOrNo) { return; }
        WorldBossMgr.BuyBuffResult result = Singleton<GameManager>.Instance.WorlBossMgr.ReqBuyBuff(WorldBossMgr.BuffType.Soul);
        if (result == WorldBossMgr.BuyBuffResult.SoulNotEnough) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101197), null);
        }
    }

    private void OnGoldBuff(bool yesOrNo) {
        if (!yesOrNo) { return; }
        WorldBossMgr.BuyBuffResult result = Singleton<GameManager>.Instance.WorlBossMgr.ReqBuyBuff(WorldBossMgr.BuffType.Gold);
        if (result == WorldBossMgr.BuyBuffResult.GoldNotEnough) {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101198), null);
        }
    }

    public void BuyGoldBuff() {
        int goldPrice = Singleton<GameManager>.Instance.WorlBossMgr.Info.goldPrice;
        // The confirmation text formats the current gold price into localized string 101199, and
        // OnGoldBuff receives the player's answer.
        string confirm = string.Format(LanUtil.GetLanStr(101199), goldPrice);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(confirm, OnGoldBuff, null, null, true);
    }

    public void BuySoulBuff() {
        int soulPrice = Singleton<GameManager>.Instance.WorlBossMgr.Info.soulPrice;
        string confirm = string.Format(LanUtil.GetLanStr(101210), soulPrice);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(confirm, OnSoulBuff, null, null, true);
    }

    private void SetPrice() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        WorldBossMgr mgr = gameMgr.WorlBossMgr;

        int soulPrice = mgr.Info.soulPrice;
        int goldPrice = mgr.Info.goldPrice;

        labelSoulPrice.text = string.Format(LanUtil.GetLanStr(5910), soulPrice);
        labelGoldPrice.text = string.Format(LanUtil.GetLanStr(5910), goldPrice);

        ColorConfig colorConfig = SceneSingleton<ColorConfig>.Instance;
        // Each price label gets color entry 0 when the player holds at least the price, and entry
        // 14 otherwise; for example, Soul 50 against a price of 80 picks 14.
        int typeId = gameMgr.MainPlayer.PlayerInfo.Soul >= soulPrice ? 0 : 14;
        labelSoulPrice.color = colorConfig.GetColor(typeId);
        typeId = gameMgr.MainPlayer.PlayerInfo.Gold >= goldPrice ? 0 : 14;
        labelGoldPrice.color = colorConfig.GetColor(typeId);
    }

    private void OnBuffBuyFaild(WorldBossMgr.BuffType type, WorldBossMgr.BuyBuffResult result) {
        switch (result) {
            // An ItemNotEnough result reported by the event shows the same tips as the synchronous
            // not-enough results in OnGoldBuff and OnSoulBuff.
            case WorldBossMgr.BuyBuffResult.ItemNotEnough:
                if (type == WorldBossMgr.BuffType.Gold) {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101198), null);
                }
                else {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101197), null);
                }
                break;
            case WorldBossMgr.BuyBuffResult.Failed:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101212), null);
                break;
            // Reaching the top limit disables buttons until the next open, when OnOpenStart
            // enables both again; a gold top limit disables the gold button, and a soul top limit
            // disables both.
            case WorldBossMgr.BuyBuffResult.TopLimit:
                if (type == WorldBossMgr.BuffType.Gold) {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101213), null);
                    DisableGoldButton();
                }
                else if (type == WorldBossMgr.BuffType.Soul) {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101214), null);
                    DisableGoldButton();
                    DisableSoulButton();
                }
                break;
        }
    }

    private void DisableGoldButton() {
        // Both isEnabled and the BoxCollider are turned off, so the button shows as disabled and
        // takes no clicks.
        btnGoldBuff.isEnabled = false;
        btnGoldBuff.gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    private void EnabledGoldButton() {
        // Enabling also reactivates the button's GameObject, which disabling leaves active.
        btnGoldBuff.gameObject.SetActive(true);
        btnGoldBuff.isEnabled = true;
        btnGoldBuff.gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    private void DisableSoulButton() {
        btnSoulBuff.isEnabled = false;
        btnSoulBuff.gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    private void EnabledSoulButton() {
        btnSoulBuff.gameObject.SetActive(true);
        btnSoulBuff.isEnabled = true;
        btnSoulBuff.gameObject.GetComponent<BoxCollider>().enabled = true;
    }
}
