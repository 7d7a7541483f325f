/*
 * Succeeds when a configured panel type is open on enable or starts opening, and, with
 * IsAlwaysCheck, is cleared when that panel starts closing.
 */
using UnityEngine;

public class PanelOpenCondition : TaskCondition
{
    #region Member

    private PanelType _panelType;

    #endregion

    #region Interface

    public PanelType PanelType
    {
        get { return _panelType; }
        set { _panelType = value; }
    }

	#endregion
	
    #region Init

    public PanelOpenCondition() { }

    public PanelOpenCondition(PanelType panelType, bool isAlwaysCheck = false)
    {
        _panelType = panelType;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        UIManager uiMgr = UIManager.Instance;
        // Subscribes before checking the current state and regardless of its result, so OnDisable
        // removes the pair unconditionally.
        uiMgr.OnPanelStartOpenEvent += OnPanelOpened;
        uiMgr.OnPanelStartCloseEvent += OnPanelClose;

        if (UIManager.Instance.IsPanelOpend(_panelType))
        {
            IsSuccess = true;
        }
    }

    protected override void OnDisable()
    {
        UIManager uiMgr = UIManager.Instance;
        uiMgr.OnPanelStartOpenEvent -= OnPanelOpened;
        uiMgr.OnPanelStartCloseEvent -= OnPanelClose;
    }

    #endregion

    #region Logic

    private void OnLevelStartLoading(string levelName)
    {
        IsSuccess = false;
    }

    private void OnPanelClose(PanelType type)
    {
        // Closing the configured panel clears success only with IsAlwaysCheck; otherwise an
        // earlier open keeps the condition met.
        if (IsSuccess && type == _panelType && IsAlwaysCheck)
        {
            IsSuccess = false;
        }
    }

    private void OnPanelOpened(PanelType type)
    {
        if (!IsSuccess && type == _panelType)
        {
            IsSuccess = true;
        }
    }

    #endregion
}
