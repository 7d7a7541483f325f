/*
 * Quit-confirmation panel for a battle. Each time the panel starts opening, it fills in a
 * description chosen by the current battle type. Continue closes the panel. Exit asks for
 * confirmation and then leaves the battle by a route that depends on the battle type. The panel
 * also closes when the level finishes. Start wires up the buttons and events, and OnDestroy
 * removes the event subscriptions.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class FightQuitPanel : MonoBehaviour 
{
	public UIButton btnContinue;
	public UIButton btnExit;
    public UILabel lableBattleDes;

	OpenClosePanel _openClosePanel;	

	void Start()
	{
		if(btnContinue == null || btnExit == null || lableBattleDes == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("FightQuitPanel component not bind!");
			}
		}		

		// The buttons are wired in Start, which Unity runs after all Awake calls in the scene.
		EventDelegate.Add(btnContinue.onClick, OnSceneResume);
		EventDelegate.Add(btnExit.onClick, OnExitClick);
		_openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        Singleton<LevelManager>.Instance.LevelFinishedEvent += OnLevelFinished;
	}

    void OnDestroy()
    {
        if (_openClosePanel != null)
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
        }
    }

    void OnLevelFinished()
    {
        _openClosePanel.ClosePanel();
    }

    /// <summary>
    /// The text is rebuilt each time the panel opens, so it always matches the current battle type.
    /// </summary>
    void OnOpenStart(object param)
    {
        SetBattleDescription();
    }
	
	void SetBattleDescription()
	{
        BattleSystemType battleSystem = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
		
		// Battle types not listed here leave the description empty; Arena and LimitArena share the
		// same string.
		string des = string.Empty;
		if(battleSystem == BattleSystemType.Arena)
		{
			des = LanUtil.GetLanStr(3835);
		}
		else if(battleSystem == BattleSystemType.Butterfly)
		{
			des = LanUtil.GetLanStr(3833);
		}		
		else if(battleSystem == BattleSystemType.GangActivity)
		{
			des = LanUtil.GetLanStr(3836);
		}
        else if(battleSystem == BattleSystemType.LimitArena)
        {
            des = LanUtil.GetLanStr(3835);
        }
        else if (battleSystem == BattleSystemType.GangBattle)
        {
            des = LanUtil.GetLanStr(4867);
        }
        else if (battleSystem == BattleSystemType.TopArena)
        {
            des = LanUtil.GetLanStr(104524);
        }
        else if (battleSystem == BattleSystemType.Escort)
        {
            // Escort and Warriors use literal text instead of a localized string id.
            des = "注意，打劫期间不能暂停！\n为了死神的荣耀！击败你的对手！";
        }
        else if (battleSystem == BattleSystemType.WorldBoos)
        {
            des = LanUtil.GetLanStr(101216);
        }
        else if (battleSystem == BattleSystemType.Warriors)
        {
            des = "注意，无双对决对决期间不能暂停！\n为了死神的荣耀！击败你的对手！";
        }
		else if (battleSystem == BattleSystemType.IchigoTrial)
		{
			des = LanUtil.GetLanStr(101500);
		}
		
		lableBattleDes.text = des;
	}
	
	void OnSceneResume()
	{
		_openClosePanel.ClosePanel();
	}
	
	void OnExitClick()
	{
        // For the world boss, exit skips the confirmation while OpenLeftTime is positive and
        // otherwise asks with a world-boss message. Every other battle type asks with the generic
        // message.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.WorldBoos)
        {
            if (Singleton<GameManager>.Instance.WorlBossMgr.OpenLeftTime > 0)
            {
                ExitBattle(true);
            }
            else
            {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(101228), ExitBattle);
            }
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3818), ExitBattle);
        }
	}

	void ExitBattle(bool yesOrNo)
	{
        if (yesOrNo)
        {
            // The panel closes first. Then the world boss switches the main-scene system and
            // force-quits, IchigoTrial asks the trial manager to end the game, and every other
            // type cancels the level if a LevelFinishManager exists.
            _openClosePanel.Close(false);
            BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
            if (battleMgr.CurBattleSystemType == BattleSystemType.WorldBoos)
            {            
                SystemType system = BattleMgr.GetSystemType(battleMgr.CurBattleSystemType);
                MainSceneUIManager.SetCurSystem(system, 0, 0);
				battleMgr.CancelBattle (BattleMgr.BattleQuitType.ForceQuit);
			}else if (battleMgr.CurBattleSystemType == BattleSystemType.IchigoTrial)
			{
				Singleton<GameManager>.Instance.TrialMgr.ReqPauseGameOver();
			}
			else {
				LevelFinishManager levelfinishMgr = Singleton<LevelFinishManager>.Instance;
				if (levelfinishMgr != null) {
					levelfinishMgr.CancelLevel (true);
				}
			}
		}
	}
}
