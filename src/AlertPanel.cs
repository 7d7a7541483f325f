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
    private string _yesText;
    private string _noText;
    private string _cancelText;

    void Awake()
    {
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _yesText = yesLabel.text;
        _noText = noLabel.text;
        _cancelText = cancelLabel.text;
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
        SetButton(yesButton, yesLabel, alertMgr.AlertYesBtnText ?? _yesText, true);
        SetButton(noButton, noLabel, alertMgr.AlertNoBtnText ?? _noText, type == AlertType.YesOrNoMessage || type == AlertType.ItemsYesOrNoMessage || type == AlertType.YesOrNoOrCancelMessage);
        SetButton(cancelButton, cancelLabel, alertMgr.AlertCancelBtnText ?? _cancelText, type == AlertType.YesOrNoOrCancelMessage);
    }

    /// <summary>
    /// A null text from AlertMgr shows the label's own (the prefab's).
    /// </summary>
    void SetButton(UIButton button, UILabel label, string text, bool isShown)
    {
        label.text = text;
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
