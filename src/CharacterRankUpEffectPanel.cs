/*
 * Plays the celebration shown after a character's rank-up, then hands over to the stage-up
 * attribute panel. Opening the attached OpenClosePanel with a character ID runs UpdateEffect.
 * UpdateEffect picks the stage-specific effect objects and delays, shows the head icon at the
 * previous stage, and starts an unscaled timer. When the timer fires the panel closes itself, and
 * the close-start handler fills and opens the attribute panel. UpdateCharacterStage can be called
 * meanwhile to switch the head icon to the new stage.
 */
using UnityEngine;

/// <summary>
/// 角色突破成功效果层
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class CharacterRankUpEffectPanel : MonoBehaviour
{
    public GameObject startRankUpEffect;
    public GameObject changeBodyRankUpEffect;
    public OneTimeEffect effect08;
    public OneTimeEffect effect09;
    public int delayShowCommonEffect;
    public CharacterHeadIcon effectHeadIcon;
    public OpenClosePanel stageUpAttributesPanel;           // 属性加成界面
    public int delayShowAttributePanel;                     // 属性加成界面展示延迟时间

    private StageUpAttributePanel _stageUpAttributes;
    private OpenClosePanel _openClose;
    private int _curCharId;
    private TimerEvent _timerShowAttributePanel;        // 延迟显示属性变化界面计时器

    private void Awake()
    {
        // If any binding is missing, Awake returns before subscribing to the panel events, so
        // opening this panel afterwards does nothing.
        if (startRankUpEffect == null || changeBodyRankUpEffect == null || stageUpAttributesPanel == null || 
            effectHeadIcon == null || effect08 == null || effect09 == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterRankUpEffectPanel bind error");
            }
            return;
        }

        _stageUpAttributes = stageUpAttributesPanel.GetComponent<StageUpAttributePanel>();
        if (_stageUpAttributes == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("stageUpAttributesPanel not bind script");
            }
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        _openClose.OnCloseStartEvent += OnPanelStartClose;
    }

    private void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnOpenStart;
            _openClose.OnCloseStartEvent -= OnPanelStartClose;
        }
    }

    private void OnOpenStart(object param)
    {
        // The open parameter must be a boxed int character ID; any other type throws on this cast.
        _curCharId = (int)param;
        UpdateEffect();
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    private void UpdateEffect()
    {
        Character curChar = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_curCharId);
        int curStage = curChar.Stage;
        int id = CharacterRankupConfig.GetConfigId(_curCharId, curStage);
        CharacterRankupConfig curConfig = Singleton<ConfigManager>.Instance.CharacterStage.GetConfigById(id);
        // The config for the stage just reached decides the effect. None hides both special
        // effects and lets effect08 and effect09 spawn at once. Start or ChangeBody shows the
        // matching object and holds the common effects back by delayShowCommonEffect.
        RankUpStage stageType = (RankUpStage)curConfig.RankupStage;
        if (stageType == RankUpStage.None)
        {
            startRankUpEffect.SetActive(false);
            changeBodyRankUpEffect.SetActive(false);
            effect08.spawnDelay = 0f;
            effect09.spawnDelay = 0f;
        }
        else
        {
            effect08.spawnDelay = delayShowCommonEffect;
            effect09.spawnDelay = delayShowCommonEffect;
            startRankUpEffect.SetActive(stageType == RankUpStage.Start);
            changeBodyRankUpEffect.SetActive(stageType == RankUpStage.ChangeBody);
        }
        // The head is drawn at curStage - 1, the stage before this rank-up; UpdateCharacterStage
        // later redraws it at the current stage.
        effectHeadIcon.UpdateHead(_curCharId, curStage - 1, curChar.GrowthLevel);

        // 展示属性
        if (_timerShowAttributePanel != null)
        {
            // A timer left from an earlier open is cancelled, so only one switch to the attribute
            // panel is pending at a time.
            _timerShowAttributePanel.Cancel();
            _timerShowAttributePanel = null;
        }
        // Special stages add the common-effect delay. With delayShowAttributePanel 2 and
        // delayShowCommonEffect 1, a None stage waits 2 and a Start or ChangeBody stage waits 3.
        int intervalSec = stageType == RankUpStage.None ? delayShowAttributePanel : delayShowAttributePanel + delayShowCommonEffect;
        _timerShowAttributePanel = Singleton<TimerEventMgr>.Instance.Add(intervalSec, ShowStageUpAttributesPanel, TimeType.Unscaled);
    }

    /// <summary>
    /// 更新突破后角色形象
    /// </summary>
    public void UpdateCharacterStage()
    {
        Character curChar = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_curCharId);
        effectHeadIcon.UpdateHead(_curCharId, curChar.Stage, curChar.GrowthLevel);
    }

    /// <summary>
    /// 展示属性加成界面
    /// </summary>
    private void ShowStageUpAttributesPanel()
    {
        // The attribute panel is not opened here; closing triggers OnPanelStartClose, the handler
        // subscribed to this panel's close start.
        _openClose.ClosePanel();
    }

    private void OnPanelStartClose()
    {
        // Cancelling here keeps the timer from calling ClosePanel again when the panel was closed
        // some other way first.
        if (_timerShowAttributePanel != null)
        {
            _timerShowAttributePanel.Cancel();
            _timerShowAttributePanel = null;
        }

        // The main player's PreStageUpAttributes are passed along with the StageUp change type, so
        // the attribute panel receives the values from before the stage-up.
        _stageUpAttributes.UpdateStageUpAttributes(_curCharId, CharacterChangedType.StageUp, Singleton<GameManager>.Instance.MainPlayer.PreStageUpAttributes);
        stageUpAttributesPanel.Open();
        // CharacterRankUpPanel subscribes to UIManager's CancelDelayShowPopEvent and refreshes
        // itself on it while open.
        Singleton<UIManager>.Instance.CancelDelayShowPop();
    }
}
