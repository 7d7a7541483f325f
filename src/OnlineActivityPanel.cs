/*
 * Switches an activity window between two tabbed sub-panels, stamina and sign-in, each with its
 * own open/close panel and tab sprite. Every opening of the window selects the stamina tab. Each
 * tab handler opens its sub-panel, closes the other, sets the title text, makes its own sprite
 * fully opaque and dims the other sprite to _notChoseAlpha.
 */
using UnityEngine;

public class OnlineActivityPanel : MonoBehaviour {
    private OpenClosePanel _selfOpenClose;

    public OpenClosePanel _staminaPanel;
    public OpenClosePanel _signPanel;

    public UILabel _titileLbl;

    public UISprite _staminaSp;
    public UISprite _signSp;

    /// <summary>
    /// Alpha of the unselected tab sprite, from 0 for transparent to 1 for opaque.
    /// </summary>
    public float _notChoseAlpha = 0.155f;
    void Awake()
    {
        if (_staminaPanel == null || _signPanel == null || _titileLbl == null ||
            _staminaSp == null || _signSp == null)
        { 
            if (Global.DEBUG)
                Debug.LogWarning("OnlineActivityPanel error bind");
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();
                
        BindEvent();
    }

    void OnDestroy()
    {
        UnBindEvent();
    }
    
    void OnPanelStartOpen(object param)
    {
        // Each opening starts on the stamina tab, whichever tab was selected when the window was
        // last closed.
        OnStaminaBtnClick();
    }


    void CheckSystemOpen()
    {
    }

    public void OnStaminaBtnClick()
    {
        _staminaPanel.Open();
        _signPanel.Close();
        _titileLbl.text = LanUtil.GetLanStr(2429);

        // Color is a struct, so the alpha is changed on a copy and written back to the sprite.
        Color staminaColor = _staminaSp.color;
        staminaColor.a = 1.0f;
        _staminaSp.color = staminaColor;

        Color signColor = _signSp.color;
        signColor.a = _notChoseAlpha;
        _signSp.color = signColor;
    }

    public void OnSignBtnClick()
    {
        _staminaPanel.Close();
        _signPanel.Open();
        _titileLbl.text = LanUtil.GetLanStr(2704);

        Color staminaColor = _staminaSp.color;
        staminaColor.a = _notChoseAlpha;
        _staminaSp.color = staminaColor;

        Color signColor = _signSp.color;
        signColor.a = 1.0f;
        _signSp.color = signColor;
    }

    private void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void UnBindEvent()
    {
        if (_selfOpenClose != null)
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
    }

}
