/*
 * Popup showing a butterfly count, with a close trigger that appears only if a caller set
 * EnableCloseTrigger before the opening finishes. Finishing the close hides the trigger and clears
 * the flag, so each opening has to set it again.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GrabButterflyPanel : MonoBehaviour 
{
    public UILabel butterflyCountLabel;
    public UIEventTrigger closeTrigger;
	
    private OpenClosePanel _selfOpenClosePanel;
    private bool _enableCloseTrigger = false;

    public OpenClosePanel OpenClosePanel
    {
        get
        {
            return _selfOpenClosePanel; 
        }
    }

    public bool EnableCloseTrigger
    {
        get
        {
            return _enableCloseTrigger;
        }
        set
        {
            _enableCloseTrigger = value;
        }
    }

    private void Awake()
    {
        if (closeTrigger == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            // Returning here leaves _selfOpenClosePanel unset, so the OpenClosePanel property
            // returns null.
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnClosePanelFinished;

        // A click on the close trigger closes this panel, and OnClosePanelFinished then hides the
        // trigger again.
        EventDelegate.Add(closeTrigger.onClick, ClosePanel);
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnClosePanelFinished;
        }
    }
    
    private void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    private void OnClosePanelFinished()
    {
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    private void ClosePanel()
    {
        _selfOpenClosePanel.Close(false);
    }

    public void SetButterflyCount(int butterflyCount)
    {
        // Language string 2004 is used as a format string, with the count as its argument.
        butterflyCountLabel.text = string.Format(LanUtil.GetLanStr(2004), butterflyCount);
    }
}
