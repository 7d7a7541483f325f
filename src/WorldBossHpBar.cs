/*
 * Draws a world boss health bar split into hpBarCount stacked segments, each colored from
 * BossHpBarConfig. SetActor subscribes to the actor's health event, then either plays a fill-up
 * animation (StartShowing, then Update, then Init) or calls Init directly. OnHealthChanged keeps
 * _curHP, the remainder in the top segment and the segment count in step, and UpdateHpBar writes
 * them out. A delayed bar trails the main one and drops in Update one second after the last hit;
 * health events are ignored while the fill-up runs.
 */
using UnityEngine;

public class WorldBossHpBar : MonoBehaviour {
	public int hpBarCount = 8;

	public WorldBossBossInfoController characterInfo;
	public UIProgressBar hpBar;
	public UIProgressBar hpBarDelay;
    public UIProgressBar hpBarNext;

	public UIGradientSprite hpBarSprite;
    public UIGradientSprite hpBarNextSprite;
    public UILabel hpRemain;
    public UILabel hpCountLabel;
    public UIPlayTween hpCountTween;

	public float hpGradualSpeed = 0.1f;
	public float hpGrowthSpeed = 1f;

	private OpenClosePanel _openClosePanel;

    private ActorBasicState _actor;
    private float _hpPercent;

    /// <summary>
    /// Number of segments still holding health. The setter ignores unchanged values and values
    /// outside 0..hpBarCount. It reskins only when the displayed index changes, and a count of 0 is
    /// displayed as segment 1.
    /// </summary>
    private int _hpCountLeft;
    private int HpCountLeft {
        get { return _hpCountLeft; }

        set {
            if (_hpCountLeft == value ||
                value > hpBarCount ||
                value < 0)
            {
                return;
            }

            _hpCountLeft = value;

            int curIdx = (_hpCountLeft > 0) ? _hpCountLeft : 1;
            if (_curHpBarIndex != curIdx) 
			{
                _curHpBarIndex = curIdx;
                UpdateHpBarSkin();
            }
        }
    }
    private int _curHpBarIndex;

    private float _maxHP;
    private float _curHP;
    /// <summary>
    /// _maxPerHP is the health held by one segment; _hpPerLeft is how much of it remains in the
    /// segment currently on top.
    /// </summary>
    private float _maxPerHP;
    private float _hpPerLeft;

    private float _delayTime;

    private bool isShowing;
    
	private bool _isShow;
	public bool IsShow
	{
        get {
            return _isShow;
        }
		
		// Opens or closes the OpenClosePanel only when the value actually changes.
		private set 
		{
			if(_isShow == value)
				return;
				
			_isShow = value;
			if (_isShow)
				_openClosePanel.OpenPanel();
			else
				_openClosePanel.ClosePanel();
		}
    }

    public ActorBasicState CurActor {
        get { return _actor; }
    }

    private void Awake()
	{
		if (hpBar == null ||
		    hpBarDelay == null ||
		    hpBarNext == null ||
		    hpBarSprite == null ||
		    hpBarNextSprite == null ||
		    hpRemain == null ||
		    hpCountLabel == null)
		{
			if (Global.DEBUG)
				Debug.LogWarning("Boss hp bar not bind properly!");
		}
		
		_openClosePanel = GetComponent<OpenClosePanel>();
    }
	
	private void OnDestroy () {
        UnInit();
    }
	
	private void Start()
	{
        //Init hp bar number
        int cfgCount = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc.Count;
        // Keeps hpBarCount within 1 and the number of configured colors, so the hpBarDesc indices
        // used by the skin code stay in range.
        if (hpBarCount < 1 || hpBarCount > cfgCount) 
		{
            if (Global.DEBUG)
                Debug.LogWarning("hpBar Count error!");
            hpBarCount = Mathf.Clamp(hpBarCount, 1, cfgCount);
        }
    }
    
	private void UnInit()
	{
        if (_actor != null) 
		{
            _actor.OnWorldBossHealthChangedEvent -= OnHealthChanged;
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
        _actor.OnWorldBossHealthChangedEvent += OnHealthChanged;

        if(characterInfo != null)
            characterInfo.SetCharacter(_actor.Id);

		// Resetting the backing field first makes the IsShow setter call OpenPanel again, even if
		// the bar was already shown.
		_isShow = false;
		IsShow = true;

        if (isStartShow)
            StartShowing();
        else
            Init();
    }

    private void Init()
	{
        // Zeroing both counters means any nonzero count assigned below differs from the stored
        // one, so the skin is redrawn for the new actor.
        _hpCountLeft = 0;
        _curHpBarIndex = 0;

        _curHP = _actor.Health;
        _maxHP = _actor.MaxHealth;
        // Example: MaxHealth 8000 with 8 segments gives 1000 per segment. Health 2500 then gives
        // _hpPerLeft 500, _hpPercent 0.5 and HpCountLeft ceil(2.5) = 3, so segment 3 is drawn over
        // segment 2.
        _maxPerHP = _maxHP / hpBarCount;

        UpdateHpPerLeft();
        _hpPercent = _hpPerLeft / _maxPerHP;
        HpCountLeft = Mathf.CeilToInt(_curHP / _maxPerHP);

        UpdateHpBar();
    }

    private void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType type)
	{
        if (isShowing)
		{
			return;
		}

        // Every change pushes the delayed bar's descent back to one second from now.
        _delayTime = Time.time + 1f;

        _curHP = Mathf.Clamp(_curHP + delta, 0f, _maxHP);

        _hpPerLeft += delta;
        // Leaving the range between 0 and _maxPerHP means a segment boundary was crossed, so the
        // remainder and count are rebuilt from _curHP. E.g. with 1000 per segment, 2500 minus 600
        // makes _hpPerLeft -100, which is rebuilt as 1900 % 1000 = 900 with a count of 2.
        if (_hpPerLeft <= 0f || _hpPerLeft >= _maxPerHP) 
		{
            UpdateHpPerLeft();

            HpCountLeft = Mathf.CeilToInt(_curHP / _maxPerHP);
        }

        _hpPercent = _hpPerLeft / _maxPerHP;

        UpdateHpBar();
    }

    private void UpdateHpPerLeft()
	{
        if (_curHP == 0f) 
		{
            _hpPerLeft = 0f;
        } else {
            float remain = _curHP % _maxPerHP;
            // An exact multiple such as 3000 shows its top segment full (1000) rather than empty.
            _hpPerLeft = (remain == 0f) ? _maxPerHP : remain;
        }
    }

    private void UpdateHpBar()
	{
        hpBar.value = _hpPercent;
        if (_curHP == 0f) 
		{
            hpCountLabel.text = string.Empty;
        }

        hpRemain.text = string.Format(LanUtil.GetLanStr(1004), MathUtil.RoundToInt(_curHP), MathUtil.RoundToInt(_maxHP));
    }

    //UpdateHpBarSkin only be invoked when hp bar color changed
    private void UpdateHpBarSkin()
	{
        // Segment n takes its color from hpBarDesc[n-1]. The bar beneath it is filled with segment
        // n-1's color, so that layer shows through as health drains; on the last segment it is
        // emptied instead. The delayed bar restarts full for each new segment.
        hpCountLabel.text = string.Format(LanUtil.GetLanStr(3831), _curHpBarIndex);

        BossHpBarConfig.HpBarDesc colorDesc = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc[_curHpBarIndex - 1];
        hpBarSprite.gradientLeft = colorDesc.HpColorLeft;
        hpBarSprite.gradientRight = colorDesc.HpColorRight;

        if(_curHpBarIndex > 1) 
		{
            colorDesc = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc[_curHpBarIndex - 2];
            hpBarNextSprite.gradientLeft = colorDesc.HpColorLeft;
            hpBarNextSprite.gradientRight = colorDesc.HpColorRight;

            hpBarNext.value = 1f;
        } else {
            hpBarNext.value = 0f;
        }

        hpBarDelay.value = 1f;
    }

    private void StartShowing()
	{
        isShowing = true;
        hpRemain.text = string.Empty;
        hpCountLabel.text = string.Empty;
        hpBar.value = 0f;
        hpBarDelay.value = 0f;
        hpBarNext.value = 0f;

        BossHpBarConfig.HpBarDesc colorDesc = SceneSingleton<BossHpBarConfig>.Instance.hpBarDesc[hpBarCount - 1];
        hpBarSprite.gradientLeft = colorDesc.HpColorLeft;
        hpBarSprite.gradientRight = colorDesc.HpColorRight;
    }

    private void Update() {
        if (!IsShow)
            return;

        // With no actor left, the bar hides only after the delayed bar has caught up and no
        // fill-up is running.
        if(_actor == null && hpBarDelay.value <= _hpPercent && !isShowing)
		{
            IsShow = false;
        }

        if(isShowing) {
            // hpGrowthSpeed is fill per second, so the default of 1 fills the bar in one second
            // before Init loads the real values.
            hpBar.value += Time.deltaTime * hpGrowthSpeed;
            if(hpBar.value >= 1f) {
                isShowing = false;
                if(hpCountTween != null)
                    hpCountTween.Play(true);

                Init();
            }

            return;
        }

        // The delayed bar drops at hpGradualSpeed per second but never below the main bar's
        // percentage.
        if(hpBarDelay.value > _hpPercent && Time.time > _delayTime) {
            hpBarDelay.value = Mathf.Max(hpBarDelay.value - hpGradualSpeed * Time.deltaTime, _hpPercent);
        }
    }
}
