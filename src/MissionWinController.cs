/*
 * Reacts to the mission manager's level-finished event, but only when the level finish manager
 * allows a settlement screen. On a win it builds one reward list from the random and first-clear
 * rewards plus experience and money from the fixed reward. It then fills the win panel's portrait,
 * rewards and stars, and opens it. On a loss it opens the lose panel, whose open callback removes
 * the panel handlers again.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class MissionWinController : MonoBehaviour
{

    public MissionWinPanel winPanel;
    public LosePanel losePanel;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Reused across results and cleared before each fill, so rewards from an earlier level do not
    /// carry over.
    /// </summary>
    private System.Collections.Generic.List<ItemInfo> _randomAndFirstWinReward = new System.Collections.Generic.List<ItemInfo>();

    void Awake()
    {
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        Singleton<GameManager>.Instance.Mission.OnLevelFinishedEvent += OnLevelFinished;
    }

    void OnDestroy()
    {
        UnsubscribePanelEvent();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Mission.OnLevelFinishedEvent -= OnLevelFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenStarsPanelDelay;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    private void OnLevelFinished(bool isSuccess)
    {
        LevelFinishManager levelFinishMgr = Singleton<LevelFinishManager>.Instance;
        // With settlement off, nothing opens, including this controller's own panel.
        if (!levelFinishMgr.IsShowSettlement)
        {
            return;
        }

        _selfOpenClosePanel.OpenPanel();

        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        if (isSuccess)
        {
            // Added for each win and removed by UnsubscribePanelEvent, both at the end of a chain
            // and on destroy.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenStarsPanelDelay;

            LevelRewardInfo levelRewardInfo = missionMgr.LevelPassedReward;
            // List order sets icon order: random rewards, first-clear rewards, then item 1
            // carrying the fixed Exp and item 2 carrying the fixed Money. Example: two random and
            // one first-clear reward give five icons.
            _randomAndFirstWinReward.Clear();
            _randomAndFirstWinReward.AddRange(levelRewardInfo.GetRandomRewardInfo());
            _randomAndFirstWinReward.AddRange(levelRewardInfo.GetFirstFightReward());
            FixedRewardInfo fexedRewardInfo = Singleton<GameManager>.Instance.Mission.LevelPassedReward.FixedRewardInfo;
            ItemInfo expitemInfo = new ItemInfo();
            expitemInfo.ItemId = 1;
            expitemInfo.ItemCount = fexedRewardInfo.Exp;
            ItemInfo goldItemInfo = new ItemInfo();
            goldItemInfo.ItemId = 2;
            goldItemInfo.ItemCount = fexedRewardInfo.Money;
            _randomAndFirstWinReward.Add(expitemInfo);
            _randomAndFirstWinReward.Add(goldItemInfo);

            winPanel.ShowAvatar();
            winPanel.UpdateReward(_randomAndFirstWinReward.ToArray());

            // Stars come from the stored clearance info for the previous level at the current
            // difficulty.
            ClearanceInfo clearanceInfo = missionMgr.GetLevelClearInfo(missionMgr.PreLevel, missionMgr.Difficulty);
            winPanel.SetStars(clearanceInfo.GetEvaluateStars());

            winPanel.OpenClosePanel.OpenPanel();
        }
        else
        {
            losePanel.ShowAvatar();
            // The loss chain ends at OpenButtonAreaPanel, which removes this handler again.
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OpenWinPanel()
    {
        winPanel.ShowAvatar();
        winPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenStarsPanelDelay()
    {
    }

    private void OpenStarsPanel()
    {
    }

    private void OpenRewardExpPanel()
    {
    }

    private void OpenRewardItemPanel()
    {
    }

    private void OpenButtonAreaPanel()
    {
        UnsubscribePanelEvent();
    }



    private void OnButtonArenaPanelOpenFinish()
    {
    }

    private bool IsGuideNextLevel()
    {
        return false;
    }
}
