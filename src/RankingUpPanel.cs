/*
 * Shows a rank change for the ladder or Arena as two formatted labels, with a rank-up label shown
 * only when the two ranks differ. SetRank writes the labels straight away. The close button
 * follows the same cycle as the other result panels: EnableCloseTrigger is set before opening, the
 * button is shown when opening finishes, and it is hidden with the flag cleared when closing
 * finishes. The button closes the panel through its OpenClosePanel.
 */
using UnityEngine;
//天梯/Arena下勇士排名变化
[RequireComponent(typeof(OpenClosePanel))]
public class RankingUpPanel : MonoBehaviour
{
    #region Unity Serialize Members

    /// <summary>
    /// 上次排行榜的名次
    /// </summary>
    public UILabel lastTimeRankLabel;
    
    /// <summary>
    /// 当前排行榜的名次
    /// </summary>
    public UILabel curRankLabel;

    /// <summary>
    /// 升名次
    /// </summary>
    public UILabel rankUpLabel;

    /// <summary>
    /// 关闭面板的按钮
    /// </summary>
    public UIEventTrigger closeTrigger;
    #endregion

    #region Privater Members
    //自身的OpenClosePanel组件
    private OpenClosePanel _selfOpenClosePanel;

    //是否激活关闭按钮
    private bool _enableCloseTrigger;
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
        // rankUpLabel is not checked here but is used by SetRank.
        if (closeTrigger == null || curRankLabel == null || lastTimeRankLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            
            return;
        }

        // Assigned only when all bindings are present; OnDestroy relies on it staying null
        // otherwise.
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;
        EventDelegate.Add(closeTrigger.onClick, ClosePanel);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
    }
    #endregion

    #region Private Methods
    void OnPanelOpenFinished()
    {
        // The button waits until the open animation has finished so it cannot be clicked
        // mid-animation.
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    void OnPanelCloseFinished()
    {
        // Reset after every close, so the next opening starts with the button hidden unless
        // re-enabled.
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
    /// 排行榜名次变换
    /// </summary>
    /// <param name="lastTimeRank">上次的排名</param>
    /// <param name="curRank">现在的排名</param>
    /// <param name="strRank">文本描述</param>
    public void SetRank(int lastTimeRank, int curRank, string strRank)
    {
        // Equal ranks hide the rank-up label. For example, 12 and 12 hide it, while 12 and 9 show
        // it.
        if (lastTimeRank == curRank)
        {
            rankUpLabel.gameObject.SetActive(false);
        }
        else
        {
            rankUpLabel.gameObject.SetActive(true);
        }

        // strRank is used as a format string with the rank as {0}, e.g. "{0}" gives "12".
        lastTimeRankLabel.text = string.Format(strRank, lastTimeRank);
        curRankLabel.text = string.Format(strRank, curRank);
    }
    #endregion
}
