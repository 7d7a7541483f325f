/*
 * In debug auto-game builds, a timer polls the login manager, feeds its state back through the
 * LoginState setter to start the next login step, and once logged in runs auto battle in the
 * battle level. It then raises GoEvent so listeners can act. The timer is cancelled on destroy.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class AutoGameManager : Singleton<AutoGameManager>
{
    public event Callback GoEvent;
    private TimerEvent _autoGameTimer;
    private bool _isAutoGame;

    private LoginState _loginState = LoginState.Logout;

    public bool IsAutoGame
    {
        get { return _isAutoGame; }
    }

    //! player login state
    public LoginState LoginState
    {
        set
        {
            _loginState = value;

            if (Global.LOG)
                Debug.Log("-------------------Auto Game login state: " + _loginState);

            LoginManager lm = Singleton<LoginManager>.Instance;

            switch (PlatformUtil.platform)
            {

                case PlatformUtil.Platform.NONE:
                    if (_loginState == LoginState.Logout)
                    {
                        // Random.Range with ints excludes the maximum, so accounts run from
                        // "cw10000" to "cw199999".
                        string account = "cw" + Random.Range(10000, 200000);
                        string password = "qwer";
                        lm.NormalLogin(account, password);
                    }
                    break;

                default:
                    // Relies on the LoginState enum order: any state before PlatformLogin retries
                    // platform login, states before PlatformGameStart start the game, and later
                    // states do nothing here.
                    if (_loginState < LoginState.PlatformLogin)
                        lm.PlatformLogin(string.Empty);
                    else if (_loginState < LoginState.PlatformGameStart)
                        lm.PlatformGameStart();
                    break;
            }

            // Runs on every platform, after the switch.
            if (_loginState == LoginState.LoginSuccessNoPlayer)
            {
                //create player
                string name = GenerateRandomName();
                lm.CreatePlayer(name);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (Global.DEBUG && Global.AUTO_GAME)
        {
            // The handle is kept only so OnDestroy can cancel the repeating Tick.
            _autoGameTimer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0,
                2f, TimeType.Unscaled);
        }
    }

    void Tick()
    {
        LoginManager lm = Singleton<LoginManager>.Instance;

        //wait downloading server list
        if (lm.IsDownloadingServerList)
            return;

        // Assigns through the property rather than the field, so every tick re-runs the setter's
        // step for the current state.
        LoginState = lm.State;
        _isAutoGame = true;

        if (Singleton<LevelManager>.Instance.CurLevel == "LevelBattle")
        {
            AutoBattlePanel.AutoGame();
        }

        if (GoEvent != null) GoEvent();
    }

    protected override void OnDestroy()
    {
        if (_autoGameTimer != null)
        {
            // Without cancelling, the timer could keep calling Tick after this singleton is gone.
            _autoGameTimer.Cancel();
            _autoGameTimer = null;
        }

        base.OnDestroy();
    }

    string GenerateRandomName()
    {
        RandomNamesConfig config = Singleton<ConfigManager>.Instance.RandomNames;

        if (config == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("RandomNames not loaded!");

            // Fallback name so character creation can still proceed without the config.
            return "cw001";
        }

        return config.GetRandomName();
    }
}
