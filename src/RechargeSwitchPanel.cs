/*
 * Switches one window between the VIP panel and the recharge panel. It opens the chosen panel,
 * closes the other, sets the title and dims the unselected tab sprite to _notChoseAlpha. Each time
 * this window's own OpenClosePanel starts opening, it resets to the recharge tab.
 */
using UnityEngine;
//充值面板界面
public class RechargeSwitchPanel : MonoBehaviour 
{
    private OpenClosePanel _selfOpenClose;
    public OpenClosePanel vipPanel;
    public OpenClosePanel rechargePanel;
    public UILabel titileLbl;
    public UISprite vipSp;
    public UISprite rechargeSp;

    /// <summary>
    /// Only the alpha of the unselected tab sprite is changed, and its RGB is kept; the selected
    /// tab gets alpha 1.
    /// </summary>
    public float _notChoseAlpha = 0.155f;

	void Awake()
	{
        if (vipPanel == null || rechargePanel == null || titileLbl == null || vipSp == null || rechargeSp == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("OnlineActivityPanel error bind");
            }
        }
        // Both BindEvent and UnBindEvent use this component.
        _selfOpenClose = this.GetComponent<OpenClosePanel>();

        BindEvent();
	}

    void OnDestroy()
    {
        UnBindEvent();
    }
    void OnPanelStartOpen(object param)
    {
        OnRechargeBtnClick();
    }
    void CheckSystemOpen()
    {
    }
    public void OnVipBtnClick()
    {
        vipPanel.Open(); 
        rechargePanel.Close();
        titileLbl.text = LanUtil.GetLanStr(6503);

        Color spColor = vipSp.color;
        spColor.a = 1;
        vipSp.color = spColor;
        spColor = rechargeSp.color;
        spColor.a = _notChoseAlpha;
        rechargeSp.color = spColor;
    }
    public void OnRechargeBtnClick()
    {
        vipPanel.Close();
        rechargePanel.Open();
        titileLbl.text = LanUtil.GetLanStr(2104);

        Color spColor = vipSp.color;
        spColor.a = _notChoseAlpha;
        vipSp.color = spColor;
        spColor = rechargeSp.color;
        spColor.a = 1;
        rechargeSp.color = spColor;
    }
    private void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void UnBindEvent()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
}
