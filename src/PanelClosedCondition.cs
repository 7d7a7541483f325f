/*
 * Succeeds while a configured panel type is not open. It is checked on enable and set when that
 * panel starts closing; with IsAlwaysCheck, it is cleared when that panel starts opening.
 */
using UnityEngine;

public class PanelClosedCondition : TaskCondition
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

    public PanelClosedCondition() { }

    public PanelClosedCondition(PanelType panelType, bool isAlwaysCheck = false)
    {
        _panelType = panelType;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        UIManager uiMgr = UIManager.Instance;
        // Handlers are attached before the initial check and whatever its result, so OnDisable
        // removes both unconditionally.
        uiMgr.OnPanelStartOpenEvent += OnPanelOpened;
        uiMgr.OnPanelStartCloseEvent += OnPanelClose;
        if (!UIManager.Instance.IsPanelOpend(_panelType))
        {
            IsSuccess = true;
        }
    }

    #endregion

    #region Logic

    private void OnPanelOpened(PanelType type)
    {
        // Events for other panel types are ignored; without IsAlwaysCheck a success survives the
        // panel reopening.
        if (IsSuccess && type == _panelType && IsAlwaysCheck)
        {
            IsSuccess = false;
        }
    }

    private void OnPanelClose(PanelType type)
    {
        // Only the configured type's close counts, so closing any other panel leaves a false
        // result unchanged.
        if (!IsSuccess && type == _panelType)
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
}
