/*
 * Shows the outcome of a single training run, either a perfect finish or a bomb, and animates the
 * trained attribute counting up by the gained amount. Each opening picks the layout, chooses how a
 * bomb would be absorbed (replacement items first, soul otherwise) and reloads the attribute
 * figures. A repeating timer created in Awake then advances the value on each tick until the gain
 * is used up. Soul and bomb-discount events refresh the soul cost label while soul is the chosen
 * method. The buttons pass finishing, absorbing the bomb and restarting on to the training manager
 * and the main panel.
 */
using UnityEngine;

public class SpecialTrainingOverPanel : MonoBehaviour
{
    public UISprite bombAppearSpr;
    public UISprite perfectrEndSpr;
    public UIButton endTrainingBtn;
    public UIButton crossBombBtn;
    public UIButton againTrainingBtn;
    public UIGrid btnGrid;                                          // 放按钮的grid

    public UILabel replaceBodyLabel;
    public UILabel soulNumLabel;
    public GameObject soulCross;                                    // 灵魂扛爆的
    public GameObject replaceBodyCross;                             // 替身扛爆的

    public UILabel attributeValue;                                  // 属性值文本
    public UILabel attributeName;                                   // 属性名
    public UIProgressBar attributeProgress;                         // 属性进度条
    public UISprite progressFrontSpr;                               // 进度条前景图
    public UILabel additionValue;                                   // 属性增加值文本
    public int addtionEffectSec;                                  // 属性增加的效果时间
    public int miniChangeValue;                                   // 每次改变的最小值
    public OneTimeEffect bombEffect;
    public OneTimeEffect perfectEffect;
    public SpecialTrainingPanel trainingPanel;

    // data
    private float _step;
    private TimerEvent _timerEvent;
    private float _maxAttributeValue;
    private float _curAttributeValue;
    /// <summary>
    /// Gain still waiting to be animated; Tick does nothing while it is zero or less.
    /// </summary>
    private float _addtionAttributeValue;
    /// <summary>
    /// Set once the shown value reaches the maximum, so the bar colour changes only once per
    /// opening.
    /// </summary>
    private bool _isOverMax;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Chosen on each bomb opening and read by OnCrossBomb and by the soul refresh handlers.
    /// </summary>
    private RemoveBombType _crossType;    

    /// <summary>
    /// If any reference is unbound, setup stops before the events, the timer and the buttons are
    /// hooked.
    /// </summary>
    void Awake()
    {
        // check component bind
        if (bombAppearSpr == null || perfectrEndSpr == null || endTrainingBtn == null || crossBombBtn == null || againTrainingBtn == null
            || btnGrid == null || replaceBodyLabel == null || soulNumLabel == null || soulCross == null || replaceBodyCross == null
            || attributeValue == null || attributeName == null || attributeProgress == null || additionValue == null || bombEffect == null || perfectEffect == null
            || progressFrontSpr == null || trainingPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialTrainingOverPanel bind error");
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.SpecialTrainingMgr.OnRemoveBombDiscountChangedEvent += OnBombDiscount;
        // This timer lives as long as the panel, even while it is closed; Tick simply returns when
        // no gain is pending. UpdateAttribute's step divides by 10 per second, which fits the 0.1
        // value passed here.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 0.1f, TimeType.Unscaled);
        EventDelegate.Add(endTrainingBtn.onClick, OnFinishTraining);
        EventDelegate.Add(crossBombBtn.onClick, OnCrossBomb);
        EventDelegate.Add(againTrainingBtn.onClick, OnRestartTraining);
    }

    /// <summary>
    /// Unhooks the singleton events and cancels the tick timer so no callback reaches a destroyed
    /// panel. Unsubscribing is skipped when the game manager instance is null.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.SpecialTrainingMgr.OnRemoveBombDiscountChangedEvent -= OnBombDiscount;
        }
        if (_openClose != null)
            _openClose.OnOpenStartEvent -= OnOpenStart;
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    void OnOpenStart(object param)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CharacterTrainingBoxes trainingBoxes = gameMgr.SpecialTrainingMgr.CurCharacterTrainingBoxes;
        // 完美结束
        if (trainingBoxes.CanFinish)
        {
            bombAppearSpr.gameObject.SetActive(false);
            perfectrEndSpr.gameObject.SetActive(true);
            crossBombBtn.gameObject.SetActive(false);
            if (trainingBoxes.IsOneKeyTrainning)
                againTrainingBtn.gameObject.SetActive(!gameMgr.SpecialTrainingMgr.IsCurTrainingExceedMaxValue());
            else
                againTrainingBtn.gameObject.SetActive(false);
            perfectEffect.PlayEffect();
        }
        // 爆炸结束
        else
        {
            bombAppearSpr.gameObject.SetActive(true);
            perfectrEndSpr.gameObject.SetActive(false);
            crossBombBtn.gameObject.SetActive(true);
            againTrainingBtn.gameObject.SetActive(false);

            // 拥有替身数
            ConfigManager config = Singleton<ConfigManager>.Instance;
            SpecialTrainingSetting replaceSetting = config.SpecialTrainingSetting.GetConfigById(1);
            int itemCount = gameMgr.ItemMgr.GetItemCount(replaceSetting.SaveItem);
            // Replacement items (the SaveItem of setting entry 1) are used first; the panel falls
            // back to paying soul only when none are owned.
            if (itemCount > 0)
            {
                replaceBodyCross.gameObject.SetActive(true);
                soulCross.gameObject.SetActive(false);
                replaceBodyLabel.text = string.Format(LanUtil.GetLanStr(5909), itemCount, 1);
                _crossType = RemoveBombType.Replacement;
            }
            // 使用灵魂
            else
            {    
                replaceBodyCross.gameObject.SetActive(false);
                soulCross.gameObject.SetActive(true);
                UpdateSoulNumLabel();
                _crossType = RemoveBombType.Soul;
            }

            bombEffect.PlayEffect();
        }
        // Buttons were shown or hidden above, so the grid is laid out again.
        btnGrid.repositionNow = true;
        // The attribute figures are reloaded for both outcomes, which restarts the count-up.
        UpdateAttribute();
    }

    /// <summary>
    /// The soul cost depends on how many bombs are open. The label turns red when the cost is above
    /// the player's current soul.
    /// </summary>
    void UpdateSoulNumLabel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CharacterTrainingBoxes trainingBoxes = gameMgr.SpecialTrainingMgr.CurCharacterTrainingBoxes;
        int removeSoulNum = gameMgr.SpecialTrainingMgr.GetRemoveBombSoulCost(trainingBoxes.OpenBomNum);
        soulNumLabel.text = string.Format(LanUtil.GetLanStr(5910), removeSoulNum);
        if (removeSoulNum > gameMgr.MainPlayer.PlayerInfo.Soul)
            soulNumLabel.color = Color.red;
        else
            soulNumLabel.color = Color.white;
    } 
    
    // 仅玩家灵魂值发送变化时的处理
    void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Only soul changes matter, and only while the panel is open with soul as the absorb
        // method.
        if (!_openClose.IsOpened || type != PlayerAttributeType.Soul || _crossType != RemoveBombType.Soul) 
            return;
        UpdateSoulNumLabel();
    }

    // 减免属性改变
    void OnBombDiscount()
    {
        // A changed discount changes the soul cost, so the label is recomputed under the same
        // conditions.
        if (!_openClose.IsOpened || _crossType != RemoveBombType.Soul)
            return;
        UpdateSoulNumLabel();
    }

    // 属性变化心跳
    void Tick()
    {
        if (_addtionAttributeValue <= 0)
            return;
        if (_addtionAttributeValue > _step)
        {
            _addtionAttributeValue -= _step;
            _curAttributeValue += _step;
        }
        else
        {
            _curAttributeValue += _addtionAttributeValue;
            _addtionAttributeValue = 0;
        }
        attributeValue.text = string.Format(LanUtil.GetLanStr(5908), MathUtil.RoundToInt(_curAttributeValue), MathUtil.RoundToInt(_maxAttributeValue));
        attributeProgress.value = _curAttributeValue / _maxAttributeValue;
        // The bar turns green the first time the value reaches the maximum; _isOverMax stops the
        // colour being looked up again.
        if (!_isOverMax && _curAttributeValue >= _maxAttributeValue)
        {
            progressFrontSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.MAX_TRAINING_GREEN);
            _isOverMax = true;
        }
    }

    /// <summary>
    /// Takes the start value from the character's saved buff, the gain from the boxes'
    /// AllEffectValue and the maximum from the manager. It then resets the bar colour and the
    /// over-max flag before Tick starts counting up.
    /// </summary>
    void UpdateAttribute()
    {
        SpecialTrainingMgr specialTrainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        CharacterTrainingBoxes trainingBoxes = specialTrainingMgr.CurCharacterTrainingBoxes;
        CharacterTraining trainingInfo = specialTrainingMgr.GetCharcterTraining(trainingBoxes.CharId);
        _curAttributeValue = trainingInfo.GetTrainingBuff(trainingBoxes.BuffId).CurValue;
        _addtionAttributeValue = trainingBoxes.AllEffectValue;
        _maxAttributeValue = specialTrainingMgr.GetCharacterTrainBuffMaxValue(trainingBoxes.CharId, trainingBoxes.BuffId);
        attributeValue.text = string.Format(LanUtil.GetLanStr(5908), MathUtil.RoundToInt(_curAttributeValue), MathUtil.RoundToInt(_maxAttributeValue));
        attributeProgress.value = _curAttributeValue / _maxAttributeValue;
        progressFrontSpr.color = Color.white;
        _isOverMax = false;

        // Spreads the gain over addtionEffectSec seconds at ten ticks per second: a gain of 300
        // over 3 seconds gives 300 / 3 / 10 = 10 per tick, or 30 ticks. A small gain, such as 20
        // over 3 seconds (about 0.67), is raised to miniChangeValue so it still moves visibly.
        _step = _addtionAttributeValue / addtionEffectSec / 10;
        if (_step < miniChangeValue) 
            _step = miniChangeValue;

        additionValue.text = string.Format(LanUtil.GetLanStr(5917), MathUtil.RoundToInt(_addtionAttributeValue));
        AttributeType type = trainingBoxes.AttributeType;
        // Attribute types other than these five leave the previous name text unchanged.
        if (type == AttributeType.Hp)
            attributeName.text = LanUtil.GetLanStr(5811);
        else if (type == AttributeType.Sp)
            attributeName.text = LanUtil.GetLanStr(5814);
        else if (type == AttributeType.Atk)
            attributeName.text = LanUtil.GetLanStr(5812);
        else if (type == AttributeType.Def)
            attributeName.text = LanUtil.GetLanStr(5815);
        else if (type == AttributeType.Crit)
            attributeName.text = LanUtil.GetLanStr(5816);
    }

    // 点击完成训练
    private void OnFinishTraining()
    {
        SpecialTrainingMgr specialTrainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        specialTrainingMgr.FinishCurTraining();
    }

    // 点击扛爆
    private void OnCrossBomb()
    {
        SpecialTrainingMgr specialTrainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;

        // 安全区不需要扛爆
        if (specialTrainingMgr.CurCharacterTrainingBoxes.IsSafe)
            return;

        // If the chosen method cannot be used, a soul recharge notice is shown, whichever method
        // was chosen.
        if (specialTrainingMgr.CanRemoveBomb(_crossType))
            specialTrainingMgr.ReqCrossBomb(_crossType);
        else
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
    }

    private void OnRestartTraining()
    {
        // The panel closes, and the main panel's RestartTraining handles failures and the
        // automatic start.
        _openClose.Close(false);
        trainingPanel.RestartTraining();
    }
}
