/*
 * Shows a course text whose ID arrives as the open parameter. Closing it calls OnSoulClassFinish
 * and then closes the panel.
 */
using UnityEngine;

public class SoulClassPanel : MonoBehaviour 
{
    public Callback OnSoulClassFinish;

    //课程
    public UILabel labCourse;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void OnDestory()
    {
        _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
    }

    //面板开始显示
    private void OnPanelStartOpen(object param)
    {
        // Here the open parameter is a boxed int, not an OpenPanelAction.ParamInfo as in the other
        // panels.
        int textId = (int)param;

        labCourse.text = LanUtil.GetLanStr(textId);
    }

    //跳过
    public void OnClose()
    {
        // The finish callback runs before the close starts.
        if (OnSoulClassFinish != null)
        {
            OnSoulClassFinish();
        }

        _openClosePanel.Close(false);
    }
}
