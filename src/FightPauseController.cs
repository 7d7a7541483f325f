/*
 * Drives the battle pause button, disabling it while the level manager reports a scene or actor
 * pause and enabling it again on resume.
 */
using UnityEngine;

public class FightPauseController : MonoBehaviour 
{
    public UIButton btnPause;  // 暂停按钮

    void Awake()
    {
		if(btnPause == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("FightPauseController component not bind!");
			}
		}

        var level = Singleton<LevelManager>.Instance;
        level.ScenePauseEvent += OnScenePause;
        level.ActorPauseEvent += OnActorPause;
    }

    void OnDestroy()
    {
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if(levelManager != null)
        {
            levelManager.ScenePauseEvent -= OnScenePause;
            levelManager.ActorPauseEvent -= OnActorPause;
        }
    }

    void OnScenePause(bool isPause, bool isOpenPanel) 
    {
        btnPause.isEnabled = !isPause;
    }

    void OnActorPause(bool isPause)
    {
        btnPause.isEnabled = !isPause;
    }

   /// <summary>
   /// For battle types whose global config has Pause set to 0, the quit panel opens instead of a
   /// pause. Otherwise the scene pause state is flipped.
   /// </summary>
   public void ScenePause()
   {
        BattleSystemType battleSystem = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        SystemGlobalConfig battleCfg = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)battleSystem);
        if(battleCfg.Pause == 0)
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.FightQuitPanel);
        }
        else
        {
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            levelMgr.ScenePause(!levelMgr.IsScenePaused, true, false);
        }
   }

   /// <summary>
   /// Flips the actor pause based on the current IsActorPaused value.
   /// </summary>
   public void ActorPause()
   {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.ActorPause(!levelMgr.IsActorPaused, false);
   }
}
