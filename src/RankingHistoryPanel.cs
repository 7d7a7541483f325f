/*
 * Plays a rolling number for a Tower/Arena historical rank when the panel opens, and manages the
 * panel's close button. Callers set the value with SetRankingHistory and set EnableCloseTrigger
 * before opening. Open-start starts the roll, open-finished shows the close button if enabled, and
 * close-finished hides the button and clears the flag. Clicking the button closes the panel
 * through its OpenClosePanel.
 */
using UnityEngine;
//Tower/Arena排名历史
[RequireComponent(typeof(OpenClosePanel))]
public class RankingHistoryPanel : MonoBehaviour
{
    #region Unity Serialize Members
    /// <summary>
    /// 竞技场或天梯排行榜历史数值
    /// </summary>
    public TextRoll rankTextRoll;

    /// <summary>
    /// 关闭面板的按钮
    /// </summary>
    public UIEventTrigger closeTrigger;

    /// <summary>
    /// 数值滚动持续时间
    /// </summary>
    public float increaseDuration;
    #endregion

    #region Privater Members
    //自身的OpenClosePanel组件
    private OpenClosePanel _selfOpenClosePanel;

    //排行榜名次
    private int _histroyRank;

    //是否激活关闭按钮
    private bool _enableCloseTrigger;

    //格式化后的排名字符串
    private string _strRank;

    #endregion

    #region Public Property
    public OpenClosePanel OpenClosePanel
    {
        get
        {
            return _selfOpenClosePanel;
        }
    }

    public bool EnableCloseTrigger
    {
        get
        {
            return _enableCloseTrigger;
        }

        set
        {
            _enableCloseTrigger = value;
        }
    }
    #endregion

    #region Unity Methods
    // Use this for initialization
    void Awake()
    {
        // When a binding is missing, Awake returns without fetching the OpenClosePanel or
        // subscribing, so the panel never reacts to open or close.
        if (closeTrigger == null || rankTextRoll == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }

            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        _selfOpenClosePanel.OnOpenStartEvent += OnOpenStart;
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnClosePanelFinished;

        EventDelegate.Add(closeTrigger.onClick, ClosePanel);
    }

    void OnDestroy()
    {
        // Null when Awake returned early, in which case nothing was subscribed.
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenStart;
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnClosePanelFinished;
        }
    }

    void OnOpenStart(object param)
    {
        // Uses the rank and text stored by SetRankingHistory, so they must be set before the panel
        // starts opening; the roll lasts increaseDuration.
        rankTextRoll.UpdateAttibute(_histroyRank, _strRank, increaseDuration, 0);

    }
    #endregion

    #region Private Methods
    void OnOpenPanelFinished()
    {
        // The close button appears only after the open animation finishes, and only if the caller
        // enabled it for this opening.
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    void OnClosePanelFinished()
    {
        // Clearing the flag means each new opening needs EnableCloseTrigger set again for the
        // button to reappear.
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭计分面板
    /// </summary>
    void ClosePanel()
    {
        _selfOpenClosePanel.Close(false);
    }
 
    #endregion

    #region Public Methods
    /// <summary>
    /// 设置排行榜历史名次
    /// </summary>
    /// <param name="rank">历史排名</param>
    /// <param name="strTemp">文本描述</param>
    public void SetRankingHistory(int rank, string strTemp)
    {
        // Only stores the values; nothing is shown until the next open-start.
        _strRank = strTemp;
        _histroyRank = rank;
    }

    #endregion
}
