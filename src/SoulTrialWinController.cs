/*
 * Reacts to soul trial results from SoulTrialMgr by opening this panel and then either the win
 * panel with avatar and rewards or the lose panel with the fighter. Once the chosen panel finishes
 * opening, OpenButtonAreaPanel stops screen recording, sets up the button area for the soul trial
 * system and opens it. It then removes its handler from both panels, so it runs once per result. A
 * separate reward event can replace the win panel's reward list at any time.
 */
using System.Collections.Generic;
using UnityEngine;
//幻境面板控制器
[RequireComponent(typeof(OpenClosePanel))]
public class SoulTrialWinController : MonoBehaviour
{
    #region Private Members
    public SoulTrialWinPanel winPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public List<EventDelegate> BeforePanelOpenEvent;
    public LosePanel losePanel;

    /// <summary>
    /// 面板延迟出现时间
    /// </summary>
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;

    #endregion

    #region Unity Methods
    void Awake()
    {
        // Without the button area, Awake returns before subscribing to SoulTrialMgr, so no result
        // is ever shown.
        if (buttonAreaPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        GameManager.Instance.SoulTrialMgr.OnSoulTrialFinishedEvent += OnSoulTrialFinished;
        GameManager.Instance.SoulTrialMgr.OnSoulTrialRewardEvent += OnSoulTrialReward;
    }

    void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.SoulTrialMgr.OnSoulTrialFinishedEvent -= OnSoulTrialFinished;
            GameManager.Instance.SoulTrialMgr.OnSoulTrialRewardEvent -= OnSoulTrialReward;
        }

        
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Safe to call more than once: removing a handler that is not attached has no effect.
    /// </summary>
    void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    void OnSoulTrialReward(bool isTimeOut)
    {
        // Only when this flag is true are the manager's reward items shown; otherwise the win
        // panel's reward list is emptied.
        if (isTimeOut)
        {
            List<ItemInfo> rewards = GameManager.Instance.SoulTrialMgr.RewardItems;
            winPanel.UpdateReward(rewards);
        }
        else
        {
            winPanel.UpdateReward(new List<ItemInfo>());
        }
    }

    //幻境战斗结束，根据战斗结果，弹出相应面板
    void OnSoulTrialFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();

        if (isSuccess)
        {
            // The handler is attached before the panel opens, so the open-finished event cannot be
            // raised before it is listening.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            OpenWinPanel();
        }
        else
        {
            GameManager gameMgr = GameManager.Instance;
            int playerId = gameMgr.BattlePrepareMgr.SelfFighterId;
            // Reads the stage of the fighter the battle was prepared with, for the lose panel's
            // portrait.
            int stage = gameMgr.MainPlayer.GetCharacterById(playerId).Stage;
            losePanel.SoulTrialShow(playerId, stage);
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
        }
    }

    void OpenWinPanel()
    {
        winPanel.ShowAvatar();
        List<ItemInfo> rewards = GameManager.Instance.SoulTrialMgr.RewardItems;
        winPanel.UpdateReward(rewards);
        winPanel.OpenClosePanel.OpenPanel();
    }

    void OpenButtonAreaPanel()
    {
        ScreenRecordMgr.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Soultrial, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Unsubscribes from both panels so later openings of either do not reopen the button area.
        UnsubscribePanelEvent();
    }
    #endregion
}
