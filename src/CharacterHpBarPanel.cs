/*
 * Shows one side's fighter info and its HP, MP and stamina bars. The data comes either from stored
 * battle attributes through InitInfo or live from an actor through SetActor. SetActor unbinds any
 * previous actor and then calls Init. Init subscribes to the actor's health, mana, stamina,
 * defence-broken and dying events, and each handler copies the actor's current value into
 * hpBarController. UnInit, also run from OnDestroy, removes those subscriptions and detaches the
 * optional overhead HpBar. That bar is created once under HUDRoot and reused for later actors.
 * IsOpen needs the OpenClosePanel that Awake fetches.
 */
using UnityEngine;

/// <summary>
/// desc: 角色血条面板
/// </summary>
public class CharacterHpBarPanel : MonoBehaviour
{
    public CharacterInfoController characterInfo;
    public CharacterHpBarController hpBarController;
    public GameObject defenceBroken;
    public HpBar hpBarPrefab;
    /// <summary>
    /// Selects which side's attributes InitInfo reads. For Camp.Player it also stops IsOpen from
    /// closing the panel.
    /// </summary>
    public Camp camp;
    public LoadingIco loadingIco;                  // 加载环
    private OpenClosePanel _openClosePanel;        // 打开关闭控制

    private ActorBasicState _actor;                // 角色引用
    private bool _initialized;                     // 初始化后，注册actor相关事件
    private HpBar _hpBar;                          // 头顶小血条

    /// <summary>
    /// Setting the state the panel already has does nothing. A close request is ignored for the
    /// player camp, so once the player panel is open it stays open.
    /// </summary>
    public bool IsOpen
    {
        get { return _openClosePanel.IsOpened; }
        set
        {
            if (_openClosePanel.IsOpened == value)
            {
                return;
            }

            if (value)
            {
                _openClosePanel.OpenPanel();
            }
            else
            {
                if (camp != Camp.Player)
                {
                    _openClosePanel.ClosePanel();
                }
            }
        }
    }

    void Awake()
    {
        // Missing bindings are only reported, and only when Global.DEBUG is set; Awake carries on
        // either way.
        if (characterInfo == null || hpBarController == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CharacterHpBarPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        // microfight 默认loading不可见
        if (loadingIco != null)
        {
            loadingIco.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// InitInfo fills the panel from stored attributes only for the player camp, or for another
    /// camp during a SoulTrial battle.
    /// </summary>
    bool IsSetInfo()
    {
        if (camp == Camp.Player)
            return true;
        return Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.SoulTrial;
    }

    /// <summary>
    /// Reads this camp's character at index 0 and returns without opening the panel if that entry
    /// is null. The level comes from the main player for the player camp and from the SoulTrial
    /// opponent info for any other camp.
    /// </summary>
    public void InitInfo()
    {
        if (!IsSetInfo()) return;
        var gameMgr = Singleton<GameManager>.Instance;
        CharacterAttributeInfo attr = gameMgr.Battle.GetCharacterAttributeByIndex(camp, 0);
        if (attr == null) return;
        IsOpen = true;

        int level = 0;
        if (camp == Camp.Player)
        {
            level = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
        }
        else
        {
            level = gameMgr.SoulTrialMgr.SoulTrialOppenentInfo.PlayerLevel;
        }
        characterInfo.SetCharacter(attr.CharacterId, attr.Stage, attr.GrowthLevel, level);

        // Hp, MaxHp and Mp are stored encrypted and are decoded with ActorInitializer.Decrypt.
        // Mana and stamina always appear full because each maximum is set to the current value;
        // for example, Sta 100 shows 100/100.
        float hp = ActorInitializer.Decrypt(attr.Hp);
        float maxHp = ActorInitializer.Decrypt(attr.MaxHp);
        float mp = ActorInitializer.Decrypt(attr.Mp);
        float maxMp = mp;
        int sta = attr.Sta;
        int maxSta = attr.Sta;
        hpBarController.Init(hp, maxHp, mp, maxMp, sta, maxSta);
    }

    /// <summary>
    /// 设置Actor
    /// </summary>
    /// <param name="actor"></param>
    public void SetActor(ActorBasicState actor, int level, bool addMinHpBar = false)
    {
        // The previous actor is unbound first, so passing null clears the panel's bindings without
        // binding a new actor.
        if (_actor != null)
        {
            UnInit();
        }

        if (actor == null)
        {
            return;
        }

        _actor = actor;
        Init(level, addMinHpBar);
    }

    /// <summary>
    /// 添加头顶小血条
    /// </summary>
    void AddHpBar(ActorBasicState actor)
    {
        if (HUDRoot.go == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to find HUDRoot.");
            }
            return;
        }

        if (hpBarPrefab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("HpBar prefab not bind!");
            }
            return;
        }

        // The overhead bar is created under HUDRoot only once and is then re-pointed at each new
        // actor.
        if (_hpBar == null)
        {
            GameObject hpbarObj = NGUITools.AddChild(HUDRoot.go, hpBarPrefab.gameObject);
            _hpBar = hpbarObj.GetComponent<HpBar>();
        }

        _hpBar.SetActor(actor);
    }

    void OnDestroy()
    {
        UnInit();
    }

    void UnInit()
    {
        // This guard stops a second unsubscription when both SetActor and OnDestroy reach this
        // method.
        if (!_initialized)
        {
            return;
        }

        _initialized = false;
        if (_actor != null)
        {
            _actor.OnHealthChangedEvent -= OnHealthChanged;
            _actor.OnManaChangedEvent -= OnManaChanged;
            _actor.OnStaminaChangedEvent -= OnStaminaChanged;
            _actor.OnDefenceBrokenEvent -= OnDefenceBroken;
            _actor.OnDyingEvent -= OnDying;
            _actor = null;
        }

        if (_hpBar != null)
        {
            // The overhead bar object is kept but its actor is cleared, so a later AddHpBar can
            // reuse it.
            _hpBar.SetActor(null);
        }
    }

    void Init(int level, bool addMinHpBar = false)
    {
        // Needs _actor to be set first. Events are hooked before the starting values are pushed,
        // so the bars follow every later change.
        _initialized = true;

        _actor.OnHealthChangedEvent += OnHealthChanged;
        _actor.OnManaChangedEvent += OnManaChanged;
        _actor.OnStaminaChangedEvent += OnStaminaChanged;
        _actor.OnDefenceBrokenEvent += OnDefenceBroken;
        _actor.OnDyingEvent += OnDying;

        characterInfo.SetCharacter(_actor.Id, _actor.Stage, _actor.GrowthLevel, level);
        hpBarController.Init(_actor.Health, _actor.MaxHealth, _actor.Mana, _actor.MaxMana, _actor.Stamina, _actor.MaxStamina);

        if (defenceBroken != null)
        {
            // The defence-broken marker starts hidden for each new actor; only OnDefenceBroken
            // shows it.
            defenceBroken.SetActive(false);
        }

        if (addMinHpBar)
        {
            AddHpBar(_actor);
        }
    }

    void OnDying(ActorBasicState actor)
    {
        // Only the overhead bar is detached when the actor starts dying. The panel's own bars and
        // subscriptions stay until UnInit.
        if (_hpBar != null)
        {
            _hpBar.SetActor(null);
        }
    }

    void OnDefenceBroken(bool isBroken)
    {
        if (defenceBroken != null)
        {
            // A dying actor never shows the defence-broken marker, even when its defence is
            // broken.
            defenceBroken.SetActive(isBroken && !_actor.IsDying);
        }
    }

    void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType type)
    {
        // The handlers ignore the delta and read the actor's current value, so each bar shows the
        // absolute figure.
        hpBarController.Hp = _actor.Health;
    }

    void OnManaChanged(float delta)
    {
        hpBarController.Mp = _actor.Mana;
    }

    void OnStaminaChanged(float delta)
    {
        hpBarController.Sp = _actor.Stamina;
    }
}
