/*
 * Opens a configured UI panel through UIManager with two integer parameters and, when that panel
 * begins closing, runs the PanelClosedEvent delegates once. The close hook is attached only after
 * a successful open, and it is removed when it fires, when this component is disabled or when it
 * is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OpenPanelAction : MonoBehaviour
{
    public PanelType panelType;

    public ParamInfo paramInfo;

    [Serializable]
    public struct ParamInfo
    {
        public int param1;
        public int param2;
    }

    public List<EventDelegate> PanelClosedEvent;

    private OpenClosePanel _panel = null;

    private void OnDisable()
    {
        if (_panel != null)
        {
            _panel.OnCloseStartEvent -= OnPanelClose;
        }

        // Forgetting the panel here means a panel still open after this component is disabled no
        // longer triggers PanelClosedEvent.
        _panel = null;
    }

    private void OnDestroy()
    {
        if (_panel != null)
        {
            _panel.OnCloseStartEvent -= OnPanelClose;
        }
    }

    private void OnPanelClose()
    {
        // Unhooking before running the delegates makes each successful Open produce at most one
        // PanelClosedEvent call.
        _panel.OnCloseStartEvent -= OnPanelClose;
        _panel = null;

        EventDelegate.Execute(PanelClosedEvent);
    }

    public void Open()
    {
        UIManager panelMgr = Singleton<UIManager>.Instance;

        if (panelMgr.IsPanelOpend(panelType))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Panel {0} already opened!", panelType));
            }

            return;
        }

        bool ret = panelMgr.OpenPanel(panelType, false, paramInfo, null);
        if (ret)
        {
            _panel = panelMgr.GetPanel(panelType);
            if (_panel != null)
            {
                _panel.OnCloseStartEvent += OnPanelClose;
            }
        }
    }

    public void Close()
    {
        Singleton<UIManager>.Instance.ClosePanel(panelType, false);
    }
}
