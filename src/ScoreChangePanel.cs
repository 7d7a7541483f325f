/*
 * Shows a Tower/Arena fight result text and rolls the score change when the panel opens.
 * SetScoreChange stores the change and sets the result label, and must be called before opening
 * because open-start reads the stored value. A zero change hides the roll. Otherwise the sign
 * picks one of two localized formats and the absolute value is rolled over increaseDuration. The
 * close button follows the shared enable, show and clear cycle, and closing goes through
 * OpenClosePanel.ClosePanel.
 */
using UnityEngine;
//Tower/Arena 分数变化
[RequireComponent(typeof(OpenClosePanel))]
public class ScoreChangePanel : MonoBehaviour
{
    #region Unity Serialize Members
    /// <summary>
    /// 关闭面板的按钮
    /// </summary>
    public UIEventTrigger closeTrigger;

    /// <summary>
    /// 战斗结果  胜利/失败
    /// </summary>
    public UILabel labelFightResult;

    /// <summary>
    /// 变化的分数
    /// </summary>
    public TextRoll scoreRoll;

    /// <summary>
    /// 数值变化的插值时间，单位--秒
    /// </summary>
    public float increaseDuration;
    #endregion

    #region Privater Members
    //自身的OpenClosePanel组件
    private OpenClosePanel _selfOpenClosePanel;

    //是否激活关闭按钮
    private bool _enableCloseTrigger;

    //jingjifenshu 
    private float _changedScore;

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
        // When a binding is missing, nothing is subscribed, so opening the panel shows no roll and
        // no close button.
        if (scoreRoll == null || labelFightResult == null || closeTrigger == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }

            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;

        EventDelegate.Add(closeTrigger.onClick, OnCloseClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
    }
    #endregion

    #region Private Methods

    void OnOpenPanelStart(object param)
    {
        UpdateChangeScoreRoll();
    }

    /// <summary>
    /// 更新变化的分数
    /// </summary>
    void UpdateChangeScoreRoll()
    {
        // No change hides the roll so no zero value is animated.
        if (_changedScore == 0)
        {
            scoreRoll.gameObject.SetActive(false);
        }
        else
        {
            scoreRoll.gameObject.SetActive(true);

            // The sign only picks the format string, looked up by id; the rolled number is always
            // non-negative. For example, -15 uses the second format and rolls 15.
            string scorechangedTemp = _changedScore > 0 ? LanUtil.GetLanStr(104510) : LanUtil.GetLanStr(104511);
            float absValue = Mathf.Abs(_changedScore);
            scoreRoll.UpdateAttibute(absValue, scorechangedTemp, increaseDuration, 0);
        }
    }

    void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            // Shown only after the open animation finishes and only when enabled for this opening.
            closeTrigger.gameObject.SetActive(true);
        }
    }

    void OnPanelCloseFinished()
    {
        // The flag is cleared so every opening must enable the button again.
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭计分面板
    /// </summary>
    void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// 设置变化的积分显示
    /// </summary>
    /// <param name="fightResult">战斗结果  胜利/失败</param>
    public void SetScoreChange(string fightResult, int changedScore)
    {
        // Stored for the next open-start; the roll is not updated here.
        _changedScore = changedScore;
        labelFightResult.text = fightResult;
    }

    #endregion
}
