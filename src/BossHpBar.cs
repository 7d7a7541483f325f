/*
 * Shows one boss's health as a stack of hpBarCount colored layers, each worth an equal share of
 * max health, with a delayed bar that drains toward the front bar after a one-second pause.
 * SetActor subscribes to the actor's health event and then either plays a fill-up intro or calls
 * Init at once. The intro is driven by StartShowing, then Update, and ends in Init.
 * OnHealthChanged then tracks the HP inside the current layer and switches layer colors through
 * HpCountLeft. Health changes that arrive during the intro are ignored, and Init re-reads the
 * actor's health when the intro ends. Clearing the actor unsubscribes, and Update closes the panel
 * once the delayed bar has caught up.
 */
using UnityEngine;

public class BossHpBar : MonoBehaviour
{
    /// <summary>
    /// Number of layers. Start clamps it to between 1 and the number of configured colors, since
    /// the layer colors are looked up by layer number minus one.
    /// </summary>
    public int hpBarCount = 8;
    public float hpGradualSpeed = 0.1f;
    public float hpGrowthSpeed = 1f;
    public CharacterInfoController characterInfo;
    public UIProgressBar hpBar;
    public UIProgressBar hpBarDelay;
    public UIProgressBar hpBarNext;
    public UIGradientSprite hpBarSprite;
    public UIGradientSprite hpBarNextSprite;
    public UILabel hpRemain;
    public UILabel hpCountLabel;
    public UIPlayTween hpCountTween;

    OpenClosePanel _openClosePanel;
    ActorBasicState _actor;

    /// <summary>
    /// True while the intro fill plays; health events and the delay-bar drain both wait until it
    /// ends.
    /// </summary>
    bool isShowing = false;
    float _hpPercent = 0f;
    int _hpCountLeft;

    int _curHpBarIndex;

    float _maxHP;
    float _curHP;
    float _maxPerHP;
    /// <summary>
    /// HP inside the current layer, from 0 to _maxPerHP; _hpPercent is this value divided by
    /// _maxPerHP.
    /// </summary>
    float _hpPerLeft;

    /// <summary>
    /// Time before which the delayed bar does not drain; each health change pushes it one second
    /// ahead.
    /// </summary>
    float _delayTime;

    bool _isShow;
    public bool IsShow {
        get { return _isShow; }
        private set
        {
            if (_isShow == value) return;
            _isShow = value;
            if (_isShow)
            {
                _openClosePanel.OpenPanel();
            }
            else
            {
                _openClosePanel.ClosePanel();
            }
        }
    }

    /// <summary>
    /// Number of layers still holding health. Values above hpBarCount, below zero, or equal to the
    /// current one are ignored. At zero the color index stays at 1, so the last layer's colors
    /// remain with an empty bar.
    /// </summary>
    int HpCountLeft{
        get { return _hpCountLeft; }
        set
        {
            if (_hpCountLeft == value || value > hpBarCount || value < 0)
            {
                return;
            }
            _hpCountLeft = value;
            int index = _hpCountLeft > 0 ? _hpCountLeft : 1;
            if (_curHpBarIndex != index)
            {
                _curHpBarIndex = index;
                UpdateHpBarSkin();
            }
        }
    }

    public ActorBasicState CurActor {
        get { return _actor; }
    }

    void Awake() {
        if (hpBar == null || hpBarDelay == null ||
            hpBarNext == null || hpBarSprite == null || hpBarNextSprite == null ||
            hpRemain == null || hpCountLabel == null )
        {
            if(Global.DEBUG)Debug.LogWarning("Boss hp bar not bind properly!");
        }

        _openClosePanel = GetComponent <OpenClosePanel>();
    }

    void OnDestroy()
    {
        UnInit();
    }

    void Start ()
    {
        int count = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc.Count;
        if (hpBarCount < 1 ||hpBarCount > count)
        {
            if(Global.DEBUG)Debug.LogWarning("hpBar Count error!");
            hpBarCount = Mathf.Clamp(hpBarCount, 1, count);
        }
	}

    void UnInit()
    {
        if (_actor != null)
        {
            _actor.OnHealthChangedEvent -= OnHealthChanged;
            _actor = null;
            isShowing = false;
        }
    }

    public void SetActor(ActorBasicState actor, bool isStartShow = true)
    {
        if (_actor != null)
        {
            UnInit();
        }

        if (actor == null)
        {
            return;
        }
        _actor = actor;

        _actor.OnHealthChangedEvent += OnHealthChanged;
        if (characterInfo != null)
        {
            characterInfo.SetCharacter(_actor.Id,0,0,0);
        }
        // Resetting the backing field first makes the IsShow setter call OpenPanel even when the
        // bar was already open for a previous boss.
        _isShow = false;
        IsShow = true;
        if (isStartShow)
        {
            StartShowing();
        }
        else
        {
            Init();
        }
    }

    void Init()
    {
        // Zeroing both fields makes the HpCountLeft assignment below count as a change for any
        // health above zero, so the layer colors get applied. Example: max 800 with 8 layers and
        // health 250 gives _maxPerHP 100, _hpPerLeft 50, percent 0.5, and 3 layers left.
        _hpCountLeft = 0;
        _curHpBarIndex = 0;
        _curHP = _actor.Health;
        _maxHP = _actor.MaxHealth;
        _maxPerHP = _maxHP / hpBarCount;
        UpdateHpPerLeft();
        _hpPercent = _hpPerLeft / _maxPerHP;
        HpCountLeft = Mathf.CeilToInt(_curHP / _maxPerHP);
        UpdateHpBar();
    }
    
    void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType type)
    {
        if (isShowing) return;

        _delayTime = Time.time + 1f;

        _curHP = Mathf.Clamp(_curHP + delta, 0, _maxHP);

        // The delta is applied to the in-layer HP, and only when that value leaves the layer's
        // range is it recomputed from total health. Example with _maxPerHP 100: 50 minus 70 gives
        // -20, so with a total of 180 it becomes 80 and the layer count drops to 2.
        _hpPerLeft += delta;

        if (_hpPerLeft <= 0f || _hpPerLeft >= _maxPerHP)
        {
            UpdateHpPerLeft();
            HpCountLeft = Mathf.CeilToInt(_curHP / _maxPerHP);
        }
        _hpPercent = _hpPerLeft / _maxPerHP;

        UpdateHpBar();
    }

    void UpdateHpPerLeft()
    {
        if (_curHP == 0)
        {
            _hpPerLeft = 0f;
        }
        else
        {
            // An exact multiple means a full layer, so a health of 300 with _maxPerHP 100 yields
            // 100, not 0.
            float hpPerUsed = _curHP % _maxPerHP;
            _hpPerLeft = hpPerUsed == 0 ? _maxPerHP : hpPerUsed;
        }
    }

    void UpdateHpBar()
    {
        hpBar.value = _hpPercent;
        if (_curHP == 0)
        {
            hpCountLabel.text = string.Empty;
        }
        hpRemain.text = string.Format(LanUtil.GetLanStr(1004), Mathf.CeilToInt(_curHP), Mathf.CeilToInt(_maxHP));
    }

    void UpdateHpBarSkin()
    {
        hpCountLabel.text = string.Format(LanUtil.GetLanStr(3831), _curHpBarIndex);
        BossHpBarConfig.HpBarDesc desc = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc[_curHpBarIndex - 1];
        hpBarSprite.gradientLeft = desc.HpColorLeft;
        hpBarSprite.gradientRight = desc.HpColorRight;
        // Above the last layer, the bar behind is shown full in the next lower layer's colors, so
        // the drained part of the front bar reveals it.
        if (_curHpBarIndex > 1)
        {
            desc = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc[_curHpBarIndex - 2];
            hpBarNextSprite.gradientLeft = desc.HpColorLeft;
            hpBarNextSprite.gradientRight = desc.HpColorRight;
            hpBarNext.value = 1f;
        }
        else
        {
            hpBarNext.value = 0f;
        } 
        // Refilling the delayed bar makes it drain from full on the new layer.
        hpBarDelay.value = 1f;
    }

    void StartShowing()
    {
        isShowing = true;
        hpRemain.text = string.Empty;
        hpCountLabel.text = string.Empty;
        hpBar.value = 0f;
        hpBarDelay.value = 0f;
        hpBarNext.value = 0f;
        // The intro grows using the top layer's colors, entry hpBarCount - 1.
        BossHpBarConfig.HpBarDesc desc = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc[hpBarCount - 1];
        hpBarSprite.gradientLeft = desc.HpColorLeft;
        hpBarSprite.gradientRight = desc.HpColorRight;
    }

    void Update()
    {
        if (!IsShow) return;

        // After the actor is cleared the panel closes only once the delayed bar has drained.
        if (_actor == null && hpBarDelay.value <= _hpPercent && !isShowing)
        {
            IsShow = false;
        }
        if (isShowing)
        {
            // The bar grows by hpGrowthSpeed of a full bar per second, then hands over to Init
            // with the real values.
            hpBar.value += Time.deltaTime * hpGrowthSpeed;
            if(hpBar.value >= 1f)
            {
                isShowing = false;
                if (hpCountTween != null)
                {
                    hpCountTween.Play(true);
                }
                Init();
            }
        }
        else
        {
            if(hpBarDelay.value > _hpPercent && Time.time > _delayTime)
            {
                // Drains at hpGradualSpeed per second, never going below the front bar's fraction.
                hpBarDelay.value = Mathf.Max(hpBarDelay.value - hpGradualSpeed * Time.deltaTime, _hpPercent);
            }
        }
    }
}
