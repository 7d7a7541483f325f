/*
 * Root panel of the portrait-setup feature. Opening it opens the main sub-panel. The close button
 * asks the scene UI manager to close the panel by its panel type, and does nothing if no manager
 * exists.
 */
using UnityEngine;
public class RoleSchemaPanel : MonoBehaviour
{
    public OpenClosePanel _mainPanel;
    public OpenClosePanel _detailedPanel; //详情
    public GameObject _closeBtn;
    private OpenClosePanel _selfOpenClosePanel;
    private void Awake()
    {
        if(_mainPanel == null || _detailedPanel == null || _closeBtn == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("RoleSchemaPanel bind error!");
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        // Assigning onClick replaces any click handler already set on the button.
        UIEventListener.Get(_closeBtn).onClick = OnCloseBtnClick;
    }

    private void OnCloseBtnClick(GameObject go)
    {        
        MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
        if (ui != null)
        {
            ui.ClosePanel(PanelType.RoleSchemaPanel);
        }
    }

    private void OnPanelStartOpen(object param)
    {
        _mainPanel.Open();
    }

}
