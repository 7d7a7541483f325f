/*
 * Scene-wide HUD for the trial mode, driven by level and trial-manager events subscribed in Awake
 * and removed in OnDestroy. Before the level starts it opens the main HUD panel and hides the
 * joystick in gesture control. When the main player spawns it binds that actor to the health panel
 * and, outside gesture mode, to the joystick, and it resets the score and timer labels. Score and
 * timer events refresh the labels, and game over swaps this panel for the settlement panel.
 * Disabling, battle end and level finish all unbind through UnBindActor.
 */
using UnityEngine;

public class IchigoTrialHudManager : SceneSingleton<IchigoTrialHudManager>
{
    public IchigoTrialHpBarPanel mainCharacterHpBar;
    public IchigoTrialJoyStickController joyStick;
    public UILabel scoreLabel;
    public UILabel timeLabel;

    public Color greenColor = Color.white;
    public Color blueColor = Color.white;
    public Color purpleColor = Color.white;
    public Color orangeColor = Color.white;

    /// <summary>
    /// True from a player-spawn binding until the next UnBindActor, so unbinding runs at most once
    /// per binding.
    /// </summary>
    private bool _isActorBinded = false;

    private OpenClosePanel _selfOpenClosePanel ;

    protected override void Awake()
    {
        base.Awake();


        if (mainCharacterHpBar == null || joyStick == null || scoreLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("IchigoTrialHudManager not bind properly.");
            }
        }

        LevelManager levelMgr = LevelManager.Instance;
        levelMgr.PlayerSpawnEvent += OnPlayerSpawn;
        levelMgr.LevelPreStartEvent += OnLevelPreStart;
        levelMgr.LevelFinishedEvent += OnLevelFinished;

        TrialMgr trialMgr = GameManager.Instance.TrialMgr;
        trialMgr.BattleFinishedEvent += OnEndBattle;
        trialMgr.OnRecieveScoreChangedEvent += OnChangedScore;
        trialMgr.OnRecieveGameOverEvnet += OnGameOver;
        trialMgr.TicketEvent += OnTick;

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
    }

    protected override void OnDestroy()
    {
        LevelManager levelMgr = LevelManager.Instance;
        if (levelMgr != null)
        {
            levelMgr.PlayerSpawnEvent -= OnPlayerSpawn;
            levelMgr.LevelPreStartEvent -= OnLevelPreStart;
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
        }

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.TrialMgr.BattleFinishedEvent -= OnEndBattle;
            gameMgr.TrialMgr.OnRecieveScoreChangedEvent -= OnChangedScore;
            gameMgr.TrialMgr.OnRecieveGameOverEvnet -= OnGameOver;
            gameMgr.TrialMgr.TicketEvent -= OnTick;
        }

        base.OnDestroy();
    }

    void OnDisable()
    {
        UnBindActor();
    }

    void OnEndBattle(bool isSucess)
    {
        UnBindActor();
    }

    void OnLevelFinished()
    {
        // An inactive HUD has already unbound in OnDisable, so there is nothing to do here.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        UnBindActor();
    }

    /// <summary>
    /// Passing null releases the actor in both the health panel and the joystick, and the health
    /// panel is also closed.
    /// </summary>
    void UnBindActor()
    {
        if (!_isActorBinded)
        {
            return;
        }

        if (mainCharacterHpBar != null)
        {
            mainCharacterHpBar.SetActor(null,0);
            mainCharacterHpBar.IsOpen = false;
        }

        if (joyStick != null)
        {
            joyStick.SetActor(null);
        }

        _isActorBinded = false;
    }

    void OnLevelPreStart()
    {
        UIManager uiMgr = UIManager.Instance;
        // Pre-start events are ignored while a different UI group is current.
        if (uiMgr.CurUiGroupType != UIGroupType.IchigoTrial)
        {
            return;
        }

        uiMgr.OpenPanel(PanelType.TrialMainHudPanel, false);

        GameManager game = GameManager.Instance;
        //玩家是否是手势模式
        var isGestureMode = BattleConfigManager.Instance.ControllMode == ControllMode.Gesture;
        // The on-screen joystick is hidden in gesture control mode and shown otherwise.
        joyStick.gameObject.SetActive(!isGestureMode);

    }

    void OnPlayerSpawn(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        ActorBasicState mainPlayer = LevelManager.Instance.MainPlayer;
        // Spawns of any other actor are ignored; only the level's main player is bound.
        if (actor != mainPlayer)
        {
            return;
        }

        ActorAttackState attacker = mainPlayer.Attack;
        
        mainCharacterHpBar.IsOpen = true;
        // The displayed level comes from the game's main player info, not from the spawned actor.
        int level = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        mainCharacterHpBar.SetActor(mainPlayer, level);
        
        var isGestureMode = BattleConfigManager.Instance.ControllMode == ControllMode.Gesture;
        // In gesture mode the joystick stays unbound as well as hidden.
        if (!isGestureMode)
        {
            joyStick.SetActor(attacker);
        }

        // The score display restarts at 0 in green.
        int score = 0;
        scoreLabel.color = greenColor;
        scoreLabel.text = score.ToString();


        timeLabel.color = Color.white;
        timeLabel.text = (StringBuilderExtension.TimeToString(GameManager.Instance.TrialMgr.OpenLeftTime));

        _isActorBinded = true;
    }

    void OnChangedScore()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        TrialMgr trial = GameManager.Instance.TrialMgr;
        int score = trial.Score;
        scoreLabel.color = GetScoreColor(trial.ScoreColor);
        scoreLabel.text = score.ToString();
    }

    public void OnGameOver()
    {
        // This HUD closes first; the settlement panel receives rewards and score only if OpenPanel
        // reports success.
        _selfOpenClosePanel.Close( false );
        TrialMgr trial = GameManager.Instance.TrialMgr;
        var rewardList = trial.RewardList;
        var score = trial.Score;
        UIManager uiMgr = UIManager.Instance;
        if (uiMgr.OpenPanel(PanelType.TrialSettlemenPanel, false))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.TrialSettlemenPanel);
            IchigoTrialSettlement settle = panel.GetComponent<IchigoTrialSettlement>();
            settle.Init(rewardList,score);
        }
    }

    public void OnReturnMainScene()
    {
        UIManager uiMgr = UIManager.Instance;
        // Switches the main scene's current system to the trial's system type before
        // force-quitting the battle.
        SystemType type = BattleMgr.GetSystemType(BattleSystemType.IchigoTrial);
        MainSceneUIManager.SetCurSystem(type, 0, 0);
        GameManager.Instance.Battle.CancelBattle(BattleMgr.BattleQuitType.ForceQuit);
    }

    /// <summary>
    /// Maps the trial's score tier to the colors set on this component; any other tier is white.
    /// </summary>
    Color GetScoreColor(TrialMgr.TrialColor scoreColor)
    {
        switch (scoreColor)
        {
            case TrialMgr.TrialColor.Green:
                return greenColor;
            case TrialMgr.TrialColor.Blue:
                return blueColor;
            case TrialMgr.TrialColor.Purple:
                return purpleColor;
            case TrialMgr.TrialColor.orange:
                return orangeColor;
            default:
                return Color.white;
        }
    }

    void OnTick()
    {
        // Timer updates are skipped while the HUD panel is closed.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        TrialMgr trial = GameManager.Instance.TrialMgr;
        float time = trial.OpenLeftTime;
        // At or below the trial's warning time, the remaining time turns red.
        if (time <= trial.WarningTime)
        {
            timeLabel.color = Color.red;

        }
        else
        {
            timeLabel.color = Color.white;
        }
        timeLabel.text = (StringBuilderExtension.TimeToString(time));
    }
}
