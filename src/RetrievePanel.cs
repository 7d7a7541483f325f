/*
 * Lets the player browse retrieve records and recover health or experience for the selected one.
 * The panel keeps the current record index and the active tab, and shows only one of the two item
 * components, which it re-initialises for that index. Opening resets to the first record, and
 * arrow buttons or a horizontal drag step through records. Purchase events from the items become
 * RetrieveMgr requests for the current index, and manager events refresh the view only while the
 * panel is open.
 */
using UnityEngine;

public class RetrievePanel : MonoBehaviour
{
    public UILabel labelDate;
    public UIButton btnHealth;
    public GameObject btnHealthHightLight;

    public UIButton btnExp;
    public GameObject btnExpHightLight;

    public RetrieveHealthItem healthItem;

    public RetrieveExpItem expItem;

    public GameObject healthHint;
    public GameObject expHint;

    public UIButton btnLeft;
    public UIButton btnRight;

    public UIEventListener dragObject;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Index into RetrieveMgr.RetrieveInfo shared by both item components and the purchase
    /// requests.
    /// </summary>
    private int _curIndex = 0;
    /// <summary>
    /// Last drag movement, kept until the drag ends to decide its direction.
    /// </summary>
    private Vector2 delta;
    private RetrieveMgr.RetrieveType _type;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;
        mgr.InitRetrieveInfoEvent += OnInitValue;
        mgr.CanRetrieveEvent += OnCanRetrieve;

        healthItem.BuyEvent += OnBuyHealth;
        expItem.BuyEvent += OnBuyExp;

        EventDelegate.Add(btnHealth.onClick, OnClickHealth);
        EventDelegate.Add(btnExp.onClick, OnClickExp);
        EventDelegate.Add(btnLeft.onClick, OnLeft);
        EventDelegate.Add(btnRight.onClick, OnRight);
    }

    /// <summary>
    /// Unsubscribes from manager, panel and item events.
    /// </summary>
    void OnDestroy()
    {
        GameManager gmMgr = Singleton<GameManager>.Instance;
        if (gmMgr != null)
        {
            gmMgr.RetrieveMgr.InitRetrieveInfoEvent -= OnInitValue;
            gmMgr.RetrieveMgr.CanRetrieveEvent -= OnCanRetrieve;
        }

        if (_openClosePanel != null)
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;

        if (healthItem != null)
            healthItem.BuyEvent -= OnBuyHealth;

        if (expItem != null)
            expItem.BuyEvent -= OnBuyExp;
    }

    void OnPanelOpenStart(object param)
    {
        _curIndex = 0;

        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;

        // The experience tab opens first only when experience can be retrieved and health cannot;
        // every other case opens the health tab.
        if (mgr.CanRetrieveExpEx && !mgr.CanRetrieveHealthEx)
        {
            this._type = RetrieveMgr.RetrieveType.Exp;
        }
        else
        {
            this._type = RetrieveMgr.RetrieveType.Health;
        }

        // Called after _type is set, because OnInitValue rebuilds the view from the current index
        // and tab.
        OnInitValue();
    }

    void OnBuyHealth()
    {
        RetrieveMgr.RetrieveResult result = Singleton<GameManager>.Instance.RetrieveMgr.ReqBuyHealth(RetrieveMgr.RetrieveType.Health, _curIndex, RetrieveMgr.RetrieveExpMode.Cheap);
        if (result == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveHealth)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    void OnBuyExp(RetrieveMgr.RetrieveExpMode mode)
    {
        // The same request method serves both tabs; the retrieve type and mode select what is
        // bought.
        RetrieveMgr.RetrieveResult result = Singleton<GameManager>.Instance.RetrieveMgr.ReqBuyHealth(RetrieveMgr.RetrieveType.Exp, _curIndex, mode);

        if (result == RetrieveMgr.RetrieveResult.NotEnoughItemToRetrieveExp)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    void OnDragObject(GameObject obj, Vector2 delta)
    {
        this.delta = delta;
    }

    void OnDragObjectEnd(GameObject obj)
    {
        // A positive x movement goes to the previous record, a negative one to the next, and zero
        // does nothing.
        if (delta.x > 0)
        {
            OnLeft();
        }
        else if (delta.x < 0)
        {
            OnRight();
        }
    }

    void OnLeft()
    {
        // Clamped at 0, so pressing left on the first record keeps index 0.
        _curIndex = Mathf.Max(--_curIndex, 0);
        UpdateRetrieveInfo();
    }

    void OnRight()
    {
        // Clamped at the last record index of RetrieveInfo.
        _curIndex = Mathf.Min(++_curIndex, Singleton<GameManager>.Instance.RetrieveMgr.RetrieveInfo.Count - 1);
        UpdateRetrieveInfo();
    }

    void OnCanRetrieve()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateHintState();
    }

    void UpdateHintState()
    {
        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;

        healthHint.SetActive(mgr.CanRetrieveHealthEx);
        expHint.SetActive(mgr.CanRetrieveExpEx);
    }

    void OnInitValue()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateRetrieveInfo();
        UpdateHintState();
    }

    void UpdateRetrieveInfo()
    {
        RetrieveMgr mgr = Singleton<GameManager>.Instance.RetrieveMgr;
        HealthData tmpData = mgr.GetRetrieveInfo(_curIndex);

        // A record with an empty Time string hides the date label instead of formatting it.
        if (!string.IsNullOrEmpty(tmpData.Time))
        {
            string strDate = mgr.GetFormatDate(tmpData.Time);

            labelDate.gameObject.SetActive(true);
            labelDate.text = strDate;
        }
        else
        {
            labelDate.gameObject.SetActive(false);
        }

        // Arrows show only where another record exists. Example: with 3 records, index 0 hides
        // left, and index 2 hides right.
        btnLeft.gameObject.SetActive(_curIndex > 0);
        btnRight.gameObject.SetActive(_curIndex < mgr.RetrieveInfo.Count - 1);

        // Re-applies the active tab so the visible item shows data for the new index.
        UpdateRetrieveType(_type); 
    }

    void OnClickHealth()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateRetrieveType(RetrieveMgr.RetrieveType.Health);
    }

    void OnClickExp()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateRetrieveType(RetrieveMgr.RetrieveType.Exp);
    }

    void UpdateRetrieveType(RetrieveMgr.RetrieveType type)
    {
        if (type == RetrieveMgr.RetrieveType.Health)
        {
            healthItem.gameObject.SetActive(true);
            expItem.gameObject.SetActive(false);

            healthItem.InitValue(_curIndex);
        }
        else
        {
            healthItem.gameObject.SetActive(false);
            expItem.gameObject.SetActive(true);

            expItem.InitValue(_curIndex);
        }

        btnHealthHightLight.SetActive(type == RetrieveMgr.RetrieveType.Health);
        btnExpHightLight.SetActive(type == RetrieveMgr.RetrieveType.Exp);

        // Stored so later index changes keep the tab the player chose.
        _type = type;
    }

    public void OnClosePanel()
    {
        // Closing goes through the scene's UI manager, and nothing happens when that manager does
        // not exist.
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if(mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.RetrievePanel);
        }
    }
}
