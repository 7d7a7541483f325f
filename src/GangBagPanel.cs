/*
 * Drives the main gang bag screen. Each time it opens, it fills the row of give-bag cards from
 * config. It opens the list panel for others' or own bags and opens the detail panel when
 * GangBagMgr reports claim info for a bag. _curTag records the list button clicked last and is
 * passed on to the detail panel. Gang bag errors from ErrorMgr turn into tips or a recharge
 * prompt, and quitting the gang closes the whole gang screen. The tick, claim-info and discount
 * handlers first check that this panel is open, so those events do nothing while it is closed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBagPanel : MonoBehaviour
{
    public UIButton robGangBagBtn;
    public UIButton myGangBagBtn;  
    public GiveGangBagInstance[] giveBags;
    public OpenClosePanel gangBagDetailPanel;
    /// <summary>
    /// Opened with a boxed GangBagTag, which GangBagListPanel casts back when it starts opening.
    /// </summary>
    public OpenClosePanel GangBagListPanel;

    private OpenClosePanel _selfOpenClosePanel;
    private List<BagInfoInstance> _bagInstanceList = new List<BagInfoInstance>();

    /// <summary>
    /// Set by the two list buttons and copied into GangBagParam when the detail panel opens, so
    /// details carry the tag of the list chosen last.
    /// </summary>
    private GangBagTag _curTag = GangBagTag.SelfGangBag;

    void Awake()
    {
        // A missing binding stops setup before any event subscription or button hookup.
        if (robGangBagBtn == null || myGangBagBtn == null || giveBags == null || gangBagDetailPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        ErrorMgr errorManager = GameManager.Instance.ErrorMgr;
        errorManager.OnErrorEvent += OnSystemError;

        GangManager gangManager = GameManager.Instance.GangMgr;
        gangManager.OnQuitGangEvent += OnQuitGang;
       
        GangBagMgr gangBagMgr = gangManager.GangBagMgr;
        gangBagMgr.OnGangBagTickEvent += OnGangBagTick;
        gangBagMgr.OnGetGangBagGetInfoEvent += OnReceiveGangBagGetInfo;
        gangBagMgr.OnGangBagDiscountChangeEvent += OnGangBagDiscountChange;

        EventDelegate.Add(robGangBagBtn.onClick, RobGangBagBtnClick);
        EventDelegate.Add(myGangBagBtn.onClick, MyGangBagBtnClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        // Unsubscribing from the managers is skipped when GameManager.Instance is null.
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            ErrorMgr errorManager = gameMgr.ErrorMgr;
            errorManager.OnErrorEvent -= OnSystemError;

            GangManager gangManager = gameMgr.GangMgr;
            gangManager.OnQuitGangEvent -= OnQuitGang;

            GangBagMgr gangBagMgr = gangManager.GangBagMgr;
            gangBagMgr.OnGangBagTickEvent -= OnGangBagTick;
            gangBagMgr.OnGetGangBagGetInfoEvent -= OnReceiveGangBagGetInfo;
            gangBagMgr.OnGangBagDiscountChangeEvent -= OnGangBagDiscountChange;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        InitGiveGangBag();
    }

    private void OnQuitGang(long gangId)
    {
        OnGoHome();
    }

    public void OnGoHome()
    {
        // Closes the whole GangPanel through MainSceneUIManager, and only when this panel is open,
        // so quitting a gang while it is closed leaves the UI as it is.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        MainSceneUIManager mainScreenUIMgr = MainSceneUIManager.Instance;
        if (mainScreenUIMgr != null)
        {
			mainScreenUIMgr.ClosePanel(PanelType.GangPanel);
        }
    }

    private void InitGiveGangBag()
    {
        Dictionary<int, GangBagConfig> gangBagConfigs = ConfigManager.Instance.GangBagConfig.Configs;
        // Cards are matched to config entries only when the counts agree; with 4 configs and 3
        // cards nothing is updated and the cards keep their earlier state.
        if (gangBagConfigs.Count != giveBags.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangBagTypeCount mismatch!");
            }
            return;
        }

        int i = 0;
        // The i-th config in the enumeration order of the Values collection goes to the i-th card,
        // so card order follows that order, not the config ids.
        foreach (GangBagConfig config in gangBagConfigs.Values)
        {
            giveBags[i].SetGangBag(config.Id);
            i++;
        }
    }

       void OnGangBagTick()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        //更新可见的红包时间
        for (int i = 0; i < _bagInstanceList.Count; i++)
        {
            if (_bagInstanceList[i].gameObject.activeSelf)
            {
                _bagInstanceList[i].UpdateRemainTime();
            }
        }
    }

    void OnReceiveGangBagGetInfo(long bagId)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        // The detail panel gets the bag id plus _curTag; if no list button was clicked yet, it
        // carries the initial SelfGangBag.
        GangBagParam param = new GangBagParam();
        param.bagId = bagId;
        param.tag = _curTag;
        gangBagDetailPanel.Open(false, param, null);
    }

    private void OnSystemError(SystemType type, int operation, int errorId)
    {
        // Errors from other systems are ignored; for gang bag errors, only the operation and error
        // pairs below give feedback, and other ids pass silently.
        if (type != SystemType.GangBag)
        {
            return;
        }

        // Giving a bag either fails for lack of currency, which shows the recharge notice, or
        // because too many were given, which shows a tip.
        if (operation == (int)GangBagOperationType.GiveGangBag)
        {
            if (errorId == (int)ErrorCode.YbNotEnough)
            {
                AlertMgr.Instance.NoticeRechargeSoul();
            }
            else if (errorId == (int)ErrorCode.ExceedMaxGiveGangBagNum)
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)Wordid.TXT_GANGBAG_ERROR_FULL_CLUB));
            }
        }
        else if (operation == (int)GangBagOperationType.GetGangBag)
        {
            if (errorId == (int)(ErrorCode.CommonErrorGetBag))
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(((int)Wordid.TXT_GANGBAG_ERROR_BADLUCK)));
            }
            else if (errorId == (int)ErrorCode.GangBagGetBadly)
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(((int)Wordid.TXT_GANGBAG_ERROR_AL_GET)));
            }
            else if (errorId == (int)ErrorCode.GangBagGetFull)
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(((int)Wordid.TXT_GANGBAG_ERROR_FULL)));
            }
            else if (errorId == (int)ErrorCode.OpenLimitTime)
            {
                GangSetting gangSetting = ConfigManager.Instance.GangSetting;
                // The localized text gets the limit divided by 24 and floored: a LimitTime of 72
                // gives 3, and 50 gives 2.
                AlertMgr.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(((int)Wordid.TXT_GANGBAG_ERROR_EXPIRED)), Mathf.FloorToInt(gangSetting.LimitTime / 24)));
            }
        }
    }

    public void RobGangBagBtnClick()
    {
		// Set before opening so the list panel and any later detail panel see the same tag.
		_curTag = GangBagTag.OthersGangBag;
        this.GangBagListPanel.Open(false, _curTag, null);
    }

    void MyGangBagBtnClick()
    {
		_curTag = GangBagTag.SelfGangBag;
        this.GangBagListPanel.Open(false, _curTag, null);
    }

    BagInfoInstance GetBagInfoInstanceById(long bagId)
    {
        for (int i = 0; i < _bagInstanceList.Count; i++)
        {
            if (_bagInstanceList[i].BagId == bagId)
            {
                return _bagInstanceList[i];
            }
        }
        return null;
    }

    private void OnGangBagDiscountChange()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        // Recomputes every card's cost and discount sprite from the new discount values.
        InitGiveGangBag();
    }

    private void OnGangBagBuildDiscountChange()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        InitGiveGangBag();
    }
}
