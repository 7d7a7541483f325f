/*
 * Shows the star rating at the end of a level. A caller calls SetStars before opening: stars
 * already earned last time are lit at once, and newly earned ones are queued. When the
 * OpenClosePanel finishes opening, a timer plays one queued star tween per tick, and the close
 * trigger appears if EnableCloseTrigger was set. When it finishes closing, every star is reset to
 * grey, the trigger is hidden, the flag is cleared and any running timer is cancelled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 本关卡结算时点星点评面板
/// 2017/3/14
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class StarsPanel : MonoBehaviour
{
    public UIPlayTween[] starTweens;
    public UILabel[] starDesLabels;
    public UIEventTrigger closeTrigger;
    public float starTweenInterval;
    public UISprite[] grayStars;

    private OpenClosePanel _selfOpenClosePanel;
    private bool _enableCloseTrigger;
    private int _starTweenIndex;
    private TimerEvent _timeEvent;
    /// <summary>
    /// Star indices that are new this time, kept in starList order. PlayStarTween walks through it
    /// with _starTweenIndex.
    /// </summary>
    private List<int> _starTweenList = new List<int>();

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    public bool EnableCloseTrigger
    {
        get { return _enableCloseTrigger; }
        set { _enableCloseTrigger = value; }
    }

    void Awake()
    {
        if (closeTrigger == null
            || starTweens == null
            || starDesLabels == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;

        EventDelegate.Add(closeTrigger.onClick, ClosePanel);

        InitStarPanel();
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
        
        CancelTimer();
    }

    private void OnPanelOpenFinished()
    {
        if (_starTweenList.Count > 0)
        {
            _starTweenIndex = 0;
            // The timer has zero initial delay and one tick per queued star, spaced by
            // starTweenInterval. It uses unscaled time, so the stars still play while the game's
            // time scale is 0.
            _timeEvent = Singleton<TimerEventMgr>.Instance.Add(0f, PlayStarTween, OnPlayStarTweenComplete, _starTweenList.Count, starTweenInterval, TimeType.Unscaled);
        }
        
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    private void OnPanelCloseFinished()
    {
        // The flag is cleared on every close, so a caller must set EnableCloseTrigger again before
        // each open that should allow closing.
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
        
        InitStarPanel();

        CancelTimer();
    }

    private void CancelTimer()
    {
        if (_timeEvent != null)
        {
            _timeEvent.Cancel();
            _timeEvent = null;
        }
    }
    
    
    private void OnPlayStarTweenComplete()
    {
        CancelTimer();
    }
    
    private void InitStarPanel()
    {
        Material grayMat = Singleton<UIManager>.Instance.DesaturateMaterial;
        // starTweens and grayStars are indexed with the same idx, so each must be at least as long
        // as starDesLabels.
        for (int idx = 0; idx < starDesLabels.Length; idx++)
        {
            starDesLabels[idx].applyGradient = false;
            starTweens[idx].gameObject.SetActive(false);
            grayStars[idx].CustomMaterial = grayMat;
        }
    }
    
    public void SetStars(List<int> starList)
    {
        _starTweenList.Clear();

        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        List<int> lastTimeStarList = missionMgr.LastLevelStarList;
        for (int idx = 0; idx < lastTimeStarList.Count; ++idx)
        {
            int starIndex = lastTimeStarList[idx];
            starDesLabels[starIndex].applyGradient = true;
            grayStars[starIndex].CustomMaterial = null;
        }

        // Example: last time {0}, now {0, 2}. Star 0 was already lit above and only 2 is queued,
        // so the timer runs once.
        for (int idx = 0; idx < starList.Count; ++idx)
        {
            int starIndex = starList[idx];
            if (!lastTimeStarList.Contains(starIndex))
            {
                
                _starTweenList.Add(starIndex);
            }
        }

        LevelDifficultyConfig config = Singleton<ConfigManager>.Instance.LevelDifficulty.GetLevelDifficutyConfig(missionMgr.PreLevel, (int)missionMgr.Difficulty);
        EvaluateCondition[] evaluateStar = config.EvaluateStar;
        int[] starString = Singleton<ConfigManager>.Instance.LevelSetting.GetConfigById(1).StarString;
        int str_id = 0;
        // The condition type is 1-based into StarString, so type 2 reads StarString[1]. Labels are
        // matched to conditions by position.
        for (int idx = 0; idx < evaluateStar.Length; idx++)
        {   
            str_id = starString[evaluateStar[idx].type - 1];
            starDesLabels[idx].text = string.Format(LanUtil.GetLanStr(str_id), evaluateStar[idx].count);
        }
    }

    private void PlayStarTween()
    {
        int starIdx = _starTweenList[_starTweenIndex];
        starTweens[starIdx].PlayForward();
        starDesLabels[starIdx].applyGradient = true;

        // After the last star the handle is dropped, since the timer has no ticks left.
        _starTweenIndex++;
        if (_starTweenIndex == _starTweenList.Count)
            _timeEvent = null;
    }

    private void ClosePanel()
    {
        _selfOpenClosePanel.Close();
    }
}
