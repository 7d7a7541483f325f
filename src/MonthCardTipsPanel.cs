/*
 * Shows a tip window for one month-card type, passed as the open parameter, with its name,
 * description and remaining validity. Opening reads the config by the type's integer value, fills
 * the labels, then subscribes to the month-card manager's tick and validity events; closing
 * unsubscribes. _isRegist records whether those handlers are attached, so close and destroy remove
 * them at most once. While open, each tick rewrites the time, and the window closes itself once
 * the shown card type is no longer held.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class MonthCardTipsPanel : MonoBehaviour
{
    public UILabel cardNameLab;
    public UILabel descNameLab;
    public UILabel timeLab;
    public GameObject timelimit;
    private OpenClosePanel _openClose;
    /// <summary>
    /// True between an opening and the next close or destroy, while the manager handlers are
    /// attached.
    /// </summary>
    private bool _isRegist = false;
    private MonthCard.MonthCardType _type = MonthCard.MonthCardType.Invalid;

    void Awake()
    {
        if (cardNameLab == null || descNameLab == null || timeLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("MonthCardTipsPanel bind error");
            return;
        }

        _openClose = this.GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelOpenStart;
        _openClose.OnCloseStartEvent += OnPanelCloseStart;
    }

    void OnDestroy()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null && _isRegist)
        {
            mgr.MonthCardMgr.OnMonthCardTickEvent -= OnMonthCardTick;
            mgr.MonthCardMgr.OnMonthCardValidityChangedEvent -= OnMonthCardValidityChanged;
        }
        _isRegist = false;
    }

    void OnPanelOpenStart(object param)
    {
        // The open parameter is unboxed as the card type, so it must be non-null and hold that
        // enum or its underlying integer.
        _type = (MonthCard.MonthCardType)param;

        // Only the normal card hides the time-limit object; every other type shows it.
        if (_type == MonthCard.MonthCardType.Normal)
        {
            timelimit.SetActive(false);
        }
        else
        {
            timelimit.SetActive(true);
        }
        // The config id is the enum's integer value, so card types and config ids must stay
        // aligned.
        MonthCardConfig config = Singleton<ConfigManager>.Instance.MonthCardConfig.GetConfigById((int)_type);
        cardNameLab.text = LanUtil.GetLanStr(config.TipsName);
        descNameLab.text = LanUtil.GetLanStr(config.TipsDesc);

        UpdateTime();

        MonthCardMgr mgr = Singleton<GameManager>.Instance.MonthCardMgr;
        mgr.OnMonthCardTickEvent += OnMonthCardTick;
        mgr.OnMonthCardValidityChangedEvent += OnMonthCardValidityChanged;

        // Set after subscribing so OnPanelCloseStart and OnDestroy know there are handlers to
        // remove.
        _isRegist = true;
    }

    void OnPanelCloseStart()
    {
        if (_isRegist)
        {
            MonthCardMgr mgr = Singleton<GameManager>.Instance.MonthCardMgr;
            mgr.OnMonthCardTickEvent -= OnMonthCardTick;
            mgr.OnMonthCardValidityChangedEvent -= OnMonthCardValidityChanged;
            _isRegist = false;
        }
    }
    void OnMonthCardTick()
    {
        if (!_openClose.IsOpened)
            return;

        UpdateTime();
    }

    void UpdateTime()
    {
        MonthCard card = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(_type);
        timeLab.text = string.Format(LanUtil.GetLanStr(4011), card.Validity.TimeToString4());
    }

    void OnMonthCardValidityChanged(int cardId, MonthCardMgr.ValidityChangedType type, int validity)
    {
        if (!_openClose.IsOpened)
            return;

        MonthCardMgr mgr = Singleton<GameManager>.Instance.MonthCardMgr;
        MonthCard card = mgr.GetMonthCard(cardId);
        // Closes only when the changed card is of the shown type and the manager reports no card
        // of that type left.
        if(card.Type == _type && !mgr.HasMonthCard(card.Type))
            _openClose.Close(false);
    }
}
