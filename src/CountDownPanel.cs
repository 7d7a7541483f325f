/*
 * Shows the battle countdown in a label and turns it red once the remaining seconds reach the
 * configured warning threshold. OnEnable reads the threshold, shows the current time and
 * subscribes to the statistics manager's countdown event, and OnDisable unsubscribes. Each update
 * passes through the CountDownTime setter, which ignores repeats of the same whole second.
 */
using UnityEngine;

public class CountDownPanel : MonoBehaviour
{



    public UILabel countDownLable;
    public GameObject campRoot;

    private int _countDownSeconds;
    private int _warningSeconds;
    private bool _isWarning;

	// Use this for initialization
	void Awake ()
	{

	    if (countDownLable == null)
	    {
            if (Global.DEBUG)
                Debug.LogError("CountDownPanel component not bind!");
	    }

 
	}
	

    bool IsWarning
    {
        set
        {
            if (value == _isWarning)
                return;

            _isWarning = value;

            countDownLable.color = _isWarning ? Color.red : Color.white;
        }
    }

    void OnEnable()
    {
        GlobalSetting globalSeting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        _warningSeconds = globalSeting.LevelWarningTime;

        // Reset to -1 so that the next assignment differs from the stored value and refreshes the
        // label instead of being skipped as unchanged.
        _countDownSeconds = -1;
        CountDownTime = (int)Singleton<BattleStatisticsManager>.Instance.CountDownTime;

        Singleton<BattleStatisticsManager>.Instance.CountDownEvent += OnCountDown;

        if (campRoot != null)
        {
            SystemGlobalConfig systemGlobalConfig = SystemGlobalConfigs.GetSystemGlobalConfig(Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType);

            // The restrain UI appears only when the config value is exactly 1.
            bool isEnabled = systemGlobalConfig.EnableRestrain == 1;
            campRoot.SetActive(isEnabled);
        }
    }

    void OnDisable()
    {
        BattleStatisticsManager battleStatisticsManager = Singleton<BattleStatisticsManager>.Instance;

        if(battleStatisticsManager != null)
            battleStatisticsManager.CountDownEvent -= OnCountDown;
    }

    void OnCountDown(float countDown)
    {
        CountDownTime = (int)countDown;
    }




    int CountDownTime
    {
        set
        {
            if (_countDownSeconds == value)
                return;
            _countDownSeconds = value;

            // Clamping happens after the value is stored, so a time of -3 shows as 0 and counts as
            // a warning.
            if (_countDownSeconds < 0)
                _countDownSeconds = 0;

            // The comparison is inclusive: with a threshold of 10, the label turns red when 10
            // seconds remain.
            IsWarning = _countDownSeconds <= _warningSeconds;

            countDownLable.text = _countDownSeconds.TimeToString();
        }
    }
}
