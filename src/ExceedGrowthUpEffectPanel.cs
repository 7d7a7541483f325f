/*
 * Plays a growth-up effect for a character when the panel opens, then hands over to the stage-up
 * attributes panel. Opening takes the character id as its parameter, shows the head at the
 * previous growth level and starts a timer that closes this panel when it fires. The close-start
 * handler cancels the timer, fills the attributes panel with the pre-exceed-growth attributes,
 * opens it and cancels any delayed pop-up. Closing by any route therefore leads to the attributes
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[RequireComponent(typeof(OpenClosePanel))]
public class ExceedGrowthUpEffectPanel : MonoBehaviour
{
    public OneTimeEffect growthEffect;
    public List<string> growthEffectNames;
    public CharacterHeadIcon headIco;
    public OpenClosePanel stageUpAttributesPanel;

    /// <summary>
    /// Delay handed to the timer manager before this panel closes itself, measured with
    /// TimeType.Unscaled.
    /// </summary>
    public int delayShowAttributePanel;

    private StageUpAttributePanel _stageUpAttributes;
    private TimerEvent _timerShowAttributePanel;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Character id from the last open. UpdateCharacterGrowth and the close handler both use it.
    /// </summary>
    private int _charId;

    void Awake()
    {
        if (growthEffect == null || headIco == null || stageUpAttributesPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ExceedGrowthUpEffectPanel bind error");
            }
            return;
        }
        _stageUpAttributes = stageUpAttributesPanel.GetComponent<StageUpAttributePanel>();
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;
    }

    void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
            _openClose.OnCloseStartEvent -= OnPanelStartClose;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        _charId = (int)param;
        Character info = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_charId);

        // The head first shows the level before the growth up. UpdateCharacterGrowth later moves
        // it to the current level.
        headIco.UpdateHead(_charId, info.Stage, info.GrowthLevel - 1, true);
        //播放特效
        int effectIdx = info.GrowthLevel - 1;
        // Levels past the end of the list reuse the last effect: with three names and growth level
        // 5, index 4 becomes 2.
        if (growthEffectNames.Count <= effectIdx)
        {
            effectIdx = growthEffectNames.Count - 1;
        }

        growthEffect.StopEffect();
        growthEffect.PlayEffectEx(growthEffectNames[effectIdx]);

        // A timer from an earlier open is cancelled so only one self-close is pending at a time.
        if (_timerShowAttributePanel != null)
        {
            _timerShowAttributePanel.Cancel();
            _timerShowAttributePanel = null;
        }
        _timerShowAttributePanel = Singleton<TimerEventMgr>.Instance.Add(delayShowAttributePanel, ShowStageUpAttributesPanel, TimeType.Unscaled);
    }

    public void UpdateCharacterGrowth()
    {
        Character info = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_charId);
        headIco.UpdateHead(_charId, info.Stage, info.GrowthLevel, true);
    }
   
    private void ShowStageUpAttributesPanel()
    {
        // Closing here is what opens the attributes panel, through OnPanelStartClose.
        _openClose.ClosePanel();
    }

    private void OnPanelStartClose()
    {
        // The timer is also cancelled here, so an early close keeps it from closing the panel a
        // second time.
        if (_timerShowAttributePanel != null)
        {
            _timerShowAttributePanel.Cancel();
            _timerShowAttributePanel = null;
        }  
              
        _stageUpAttributes.UpdateStageUpAttributes(_charId, CharacterChangedType.ExceedGrowth, Singleton<GameManager>.Instance.ExceedGrowthMgr.PreExceedGrowthAttributes);
        stageUpAttributesPanel.Open(false);       
        Singleton<UIManager>.Instance.CancelDelayShowPop();
    }   
}
