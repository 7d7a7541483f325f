/*
 * Gives a panel two exits: back to the panel UIManager recorded before it, or straight to the main
 * panel. Both buttons are optional, and each one is wired only when it is bound.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BackOrMainsSelect : MonoBehaviour {
	public UIButton btnBack;
	public UIButton btnMain;
    private OpenClosePanel _openClosePanel;
    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
	
        if(btnBack != null)
        {
            EventDelegate.Add(btnBack.onClick, OnReturnToPreviousPanel);
        }
        if(btnMain != null)
        {
            EventDelegate.Add(btnMain.onClick, OnOpenMainPanel);
        }
    }

    private void OnReturnToPreviousPanel()
    {
        // The previous panel is opened first, using this panel as the reference, and then this
        // panel closes.
        UIManager.Instance.OpenPrePanel(_openClosePanel);
        _openClosePanel.Close();

    }

    private void OnOpenMainPanel()
    {
        _openClosePanel.ClosePanel();
        MainSceneUIManager mainSceneUIMgr = MainSceneUIManager.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.OpenMainPanel();
        }
    }
}
