using UnityEngine;

/// <summary>
/// The alert (PanelType.AlertMessage) that AlertMgr opens: shows AlertMgr's tip and, by its
/// AlertType, the yes, no and cancel buttons, each with the text AlertMgr gives or else its own.
/// A click closes the alert and then hands the choice to AlertMgr.ExecuteCallback.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class AlertPanel : MonoBehaviour
{
    public UILabel tipsLabel;
    public UIButton yesButton;
    public UILabel yesLabel;
    public UIButton noButton;
    public UILabel noLabel;
    public UIButton cancelButton;
    public UILabel cancelLabel;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(yesButton.onClick, OnYesClick);
        EventDelegate.Add(noButton.onClick, OnNoClick);
        EventDelegate.Add(cancelButton.onClick, OnCancelClick);
    }

    void OnDestroy()
    {
        _selfOpenClosePanel.OnOpenStartEvent -= OnOpenStart;
    }

    void OnOpenStart(object param)
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        AlertType type = alertMgr.AlertPanelType;
        tipsLabel.text = alertMgr.AlertTips;
        SetButton(yesButton, yesLabel, alertMgr.AlertYesBtnText, true);
        SetButton(noButton, noLabel, alertMgr.AlertNoBtnText, type == AlertType.YesOrNoMessage || type == AlertType.ItemsYesOrNoMessage || type == AlertType.YesOrNoOrCancelMessage);
        SetButton(cancelButton, cancelLabel, alertMgr.AlertCancelBtnText, type == AlertType.YesOrNoOrCancelMessage);
    }

    /// <summary>
    /// A null text keeps the label's own.
    /// </summary>
    void SetButton(UIButton button, UILabel label, string text, bool isShown)
    {
        if (text != null)
        {
            label.text = text;
        }
        button.gameObject.SetActive(isShown);
    }

    void OnYesClick()
    {
        Click(AlertClickType.Yes);
    }

    void OnNoClick()
    {
        Click(AlertClickType.No);
    }

    void OnCancelClick()
    {
        Click(AlertClickType.Cancel);
    }

    void Click(AlertClickType type)
    {
        _selfOpenClosePanel.Close(false);
        Singleton<AlertMgr>.Instance.ExecuteCallback(type);
    }
}
