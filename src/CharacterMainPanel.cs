/*
 * Coordinates the character screen's two child views, the selection list and the attribute panel,
 * by closing one before opening the other. Opening this panel always starts on the selection list.
 * OnOpenPrePanel acts as a back step: it goes from the attributes to the list, and from the list
 * out to the main scene panel.
 */
using UnityEngine;

///<summary>
///角色界面的主面板
///</summary>
public class CharacterMainPanel : MonoBehaviour
{
    OpenClosePanel _selfOpenClose;          //界面的打开关闭

    public OpenClosePanel charaAttributeMainPanel;  //角色属性面板
    public OpenClosePanel charSelectPanel;          //角色选择面板

    #region UnityEvent

    void Awake()
    {
        // Warning only when Global.DEBUG is set; Awake continues either way.
        if (charSelectPanel == null ||
            charaAttributeMainPanel == null ||
            charSelectPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterMainPanel bind error");
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();
    }

    void OnDestroy()
    {
        UnBindEvent();
    }
    #endregion

    public void OnOpenPrePanel()    //打开角色职业面板
    {
        // If the list is already showing, going back leaves the character screen entirely.
        if (charSelectPanel.IsOpened)
        {
            OnOpenMainPanel();      
        }
        else
        {
            charaAttributeMainPanel.Close(false);
            charSelectPanel.Open(false, null, null);
        }
    }

    public void OnOpenMainPanel()
    {
        // If no MainSceneUIManager exists in the scene, this panel is still closed and nothing
        // opens in its place.
        _selfOpenClose.ClosePanel();
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.OpenMainPanel();
        }
    }

    //界面打开时
    void OnPanelStartOpen(object arg1)   
    {
        RefreshUI();
    }

    //刷新界面
    void RefreshUI()
    {
        // Only acts while open; the attribute panel is closed before the list opens, so the two
        // never show together from this path.
        if (_selfOpenClose.IsOpened == false) return;

        charaAttributeMainPanel.Close(false);    //角色属性界面先关闭
        charSelectPanel.Open(false, null, null);        //角色职业界面打开
    }

    #region bind evevnt function

    void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;    //绑定界面打开时
    }

    void UnBindEvent()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
    #endregion
    
    
}
