/*
 * Shows a one-line tutorial prompt. When the OpenClosePanel starts opening, the text ID in param1
 * of the open parameter is looked up and written to labPrompt.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GuidePromptPanel : MonoBehaviour 
{
    public UILabel labPrompt;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if (labPrompt == null && Global.DEBUG)
            Debug.LogError("GuidePromptPanel component bot bind");

        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void OnDestory()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    //面板开始显示
    private void OnPanelStartOpen(object param)
    {
        // The open parameter must be an OpenPanelAction.ParamInfo, or this cast throws.
        OpenPanelAction.ParamInfo paramInfo = (OpenPanelAction.ParamInfo)param;
        int textId = paramInfo.param1;

        labPrompt.text = LanUtil.GetLanStr(textId);
    }
}
