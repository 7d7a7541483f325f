/*
 * Shows the settlement for a destiny run when DestinyMgr reports that it has finished and
 * LevelFinishManager allows a settlement screen. A win opens the win panel with the manager's
 * reward items and then opens the button area straight away; a loss opens only the lose panel. The
 * binding check in Awake returns before subscribing, so if a reference is missing the controller
 * never reacts.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class DestinyWinController : MonoBehaviour
{
    public ActivityInstaceWinPanel winPanel;
    public LosePanel losePanel;
    public float delayOpenTime;
    public ButtonAreaPanel buttonAreaPanel;

    private OpenClosePanel _selfOpenClosePanel;
    private List<ItemInfo> _rewards;
    
    private void Awake()
    {
        if (winPanel == null
            || losePanel == null
            || buttonAreaPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        Singleton<GameManager>.Instance.DestinyMgr.DestinyFinishedEvent += OnDestinyFinished;
    }
	
    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.DestinyMgr.DestinyFinishedEvent -= OnDestinyFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
    }

    private void OnDestinyFinished(bool isSuccess)
    {
        LevelFinishManager levelFinishMgr = Singleton<LevelFinishManager>.Instance;
        // With settlement display off, nothing opens, including this controller's own panel.
        if (!levelFinishMgr.IsShowSettlement)
        {
            return;
        }

        _selfOpenClosePanel.OpenPanel();
        if (isSuccess)
        {
            _rewards = Singleton<GameManager>.Instance.DestinyMgr.RewardItems;
            winPanel.ShowAvatar();
            winPanel.UpdateReward(_rewards.ToArray());
            winPanel.OpenClosePanel.OpenPanel();
            OpenButtonAreaPanel();
        }
        else
        {
            losePanel.ShowAvatar();
            losePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OpenButtonAreaPanel()
    {
        // Screen recording stops before the exit buttons appear; Destiny is the system type passed
        // to the button area.
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Destiny, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
    }
}
