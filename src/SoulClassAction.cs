/*
 * Opens the soul class panel with a text id and completes only when that panel reports its finish
 * through OnSoulClassFinish.
 */
using UnityEngine;

public class SoulClassAction : TaskAction
{
    #region Member

    private int _textId;
    private SoulClassPanel _soulClassPanel;

    #endregion

    #region Interface

    public int TextId
    {
        get { return _textId; }
        set { _textId = value; }
    }

    #endregion

    #region Init

    public SoulClassAction() { }

    public SoulClassAction(int textId)
    {
        _textId = textId;
    }

    protected override void OnEnable()
    {
        // If the panel fails to open or lacks a SoulClassPanel component, nothing is subscribed
        // and this action never completes through this code.
        if (UIManager.Instance.OpenPanel(PanelType.SoulClassPanel, false, _textId, null))
        {
            OpenClosePanel panel = UIManager.Instance.GetPanel(PanelType.SoulClassPanel);
            if (panel != null)
            {
                // The component reference is kept so that OnDisable detaches from the same
                // instance it subscribed to.
                _soulClassPanel = panel.GetComponent<SoulClassPanel>();
                if (_soulClassPanel != null)
                {
                    _soulClassPanel.OnSoulClassFinish += SoulClassFinish;
                }
            }
        }
    }

    #endregion

    #region Logic

    private void SoulClassFinish()
    {
        IsSuccess = true;
    }

    protected override void OnDisable()
    {
        if (_soulClassPanel != null)
        {
            _soulClassPanel.OnSoulClassFinish -= SoulClassFinish;
        }
    }

    #endregion
}
