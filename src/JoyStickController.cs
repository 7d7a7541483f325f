/*
 * Connects the joystick UI to one actor. SetActor hooks the actor's skill-cast and base-state
 * events, then Init puts each of the actor's skills on the button for its configured slot and
 * fills the assist icons. Input from the stick, the skill buttons, the assist icons and the attack
 * and defend buttons is passed to the actor's controller, and only while one is set.
 * _isInitialized makes repeated Init and UnInit calls do nothing. UnInit runs when a new actor
 * replaces the old one and on disable, and it unhooks events and hides the buttons. Opening the
 * force guide panel stops auto attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class JoyStickController : MonoBehaviour
{
    public JoyStickButton joyStickButton;
    public JoyStickSkillButton[] skillButtonList;
    public List<AssistItemIcon> assistSkillList;

    ActorAttackState _attacker;
    ActorController _controller;
    /// <summary>
    /// Buttons activated by Init. Only these are ticked in Update and deactivated in UnInit.
    /// </summary>
    List<JoyStickSkillButton> _activeSkillButtonList = new List<JoyStickSkillButton>();
    bool _isInitialized;
    bool _isForceGuide;
    float _autoAttackInterval = 0.5f;
    float _lastAutoAttackTime;
    bool _isAutoAttack;
    private bool _isJoyButtonAttack;

    /// <summary>
    /// The setter acts only when the value changes, then starts or stops attacking through
    /// AutoAttack(bool). Setting false while already false sends nothing to the controller.
    /// </summary>
    private bool IsAutoAttack
    {
        get { return _isAutoAttack; }
        set
        {
            if (_isAutoAttack == value)
            {
                return;
            }
            _isAutoAttack = value;

            AutoAttack(_isAutoAttack);
        }
    }

    void Awake()
    {
        if (skillButtonList == null || joyStickButton == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Components not bind properly!");
            }
        }

        // Stick events go to Run and Dash, which do nothing until an actor has been set.
        joyStickButton.DashEvent += Dash;
        joyStickButton.RunEvent += Run;

        for (int i = 0; i < skillButtonList.Length; i++)
        {
            JoyStickSkillButton item = skillButtonList[i];
            if (item == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Skill button {0} is not bind!", i));
                }

                continue;
            }

            item.CastSkillEvent += CastSkill;
            // Every bound skill button starts hidden. Init later re-activates only the buttons
            // whose slot matches one of the actor's skills.
            item.Deactive();
        }
        
        for (int i = 0; i < assistSkillList.Count; i++)
        {
            assistSkillList[i].CastSkillEvent += CastAssistSkill;
        }
    }
    void OnDestroy()
    {
        for (int i = 0; i < assistSkillList.Count; i++)
        {
            assistSkillList[i].CastSkillEvent -= CastAssistSkill;
        }
    }
    void OnEnable()
    {
        _isForceGuide = false;
        // The field is set directly, which skips the setter, so enabling sends no Attack(false) to
        // the controller.
        _isAutoAttack = false;

        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.ForceGuidePanel);
        if (panel != null)
        {
            panel.OnOpenStartEvent += OnForceGuidePanelStartOpen;
            panel.OnCloseStartEvent += OnForceGuidePanelCloseStart;
        }
    }
    void OnDisable()
    {
        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.ForceGuidePanel);
        if (panel != null)
        {
            panel.OnOpenStartEvent -= OnForceGuidePanelStartOpen;
            panel.OnCloseStartEvent -= OnForceGuidePanelCloseStart;
        }

        // UnInit drops the actor, so after the component is enabled again SetActor must be called
        // before input reaches anyone.
        UnInit();
    }

    void OnForceGuidePanelStartOpen(object param)
    {
        _isForceGuide = true;

        IsAutoAttack = false;
    }
    void OnForceGuidePanelCloseStart()
    {
        _isForceGuide = false;
    }

    void Update()
    {
        for (int i = 0; i < _activeSkillButtonList.Count; i++)
        {
            _activeSkillButtonList[i].Tick();
        }
    }
    /// <summary>
    /// Toggles auto attack only when the actor is idle and has a target, and clears it when there
    /// is no target. It does nothing during force guide, while the attack button is held, while
    /// auto battle is enabled, or before an actor is set.
    /// </summary>
    void AutoAttack()
    {
        if (_isForceGuide || _isJoyButtonAttack)
        {
            return;
        }
        BattleConfigManager mgr = Singleton<BattleConfigManager>.Instance;
        bool isEnableAutoBattle = mgr.IsAutoBattleEnabled;
        if (isEnableAutoBattle)
        {
            return;
        }

        if (_attacker == null)
        {
            return;
        }

        ActorBasicState actor = _attacker.Actor;
        if (actor.AIState.Target != null)
        {
            if (actor.CurState == ActorBaseState.Idle)
            {
                IsAutoAttack = !IsAutoAttack;
            }
        }
        else
        {
            IsAutoAttack = false;
        }
    }

    public void SetActor(ActorAttackState attacker)
    {
        // With an earlier actor, UnInit unhooks it and clears _attacker before the new one is
        // stored. Passing null therefore leaves no actor at all.
        if (_attacker != null)
        {
            UnInit();
        }

        if (attacker == null)
        {
            return;
        }

        _attacker = attacker;
        _attacker.OnCastSkillEvent += OnCastSkill;
        _attacker.Actor.OnBaseStateChangedEvent += OnActorBaseStateChanged;

        Init();
        UpdateAssistSkillList();
    }
    void Init()
    {
        if (_isInitialized)
        {
            return;
        }
        _isInitialized = true;

        // The controller is cached here. Every input handler checks it for null, and UnInit clears
        // it.
        _controller = _attacker.Actor.Controller;

        List<SkillInstance> skillList = _attacker.SkillList;
        int max = skillButtonList.Length;
        for (int i = 0; i < skillList.Count; i++)
        {
            SkillInstance skill = skillList[i];

            int skillId = skill.Id;
            SkillConfig skillConfig = Singleton<ConfigManager>.Instance.Skill.GetConfigById(skillId);
            if (skillConfig == null)
            {
                continue;
            }

            // Slots are 1-based. Slot 1 uses skillButtonList[0], and with four buttons a slot of 0
            // or 5 is skipped. Skills with no config are skipped too.
            int slot = skillConfig.Slot;
            if (slot <= 0 || slot > max)
            {
                continue;
            }

            JoyStickSkillButton button = skillButtonList[slot - 1];
            button.Active(skill);
            this._activeSkillButtonList.Add(button);
        }
    }
    void UnInit()
    {
        if (!_isInitialized)
        {
            return;
        }
        _isInitialized = false;

        if (_attacker != null)
        {
            _attacker.OnCastSkillEvent -= OnCastSkill;
            _attacker.Actor.OnBaseStateChangedEvent -= OnActorBaseStateChanged;
            _attacker = null;
        }

        _controller = null;

        for (int i = 0; i < _activeSkillButtonList.Count; i++)
        {
            JoyStickSkillButton button = _activeSkillButtonList[i];
            button.Deactive();
        }
        _activeSkillButtonList.Clear();
    }

    void Run(MoveDirection dir, MoveAction action)
    {
        if (_controller != null)
        {
            _controller.Run(dir, action);
        }
    }
    void Dash(MoveDirection dir)
    {
        if (_controller != null)
        {
            _controller.Dash(dir);
        }
    }

    /// <summary>
    /// Reaching Idle resets the stick. Entering any state other than Attack stops auto attack.
    /// </summary>
    void OnActorBaseStateChanged(ActorBaseState state)
    {
        if (state == ActorBaseState.Idle)
        {
            joyStickButton.Reset();
        }

        if (state != ActorBaseState.Attack)
        {
            IsAutoAttack = false;
        }
    }

    public virtual void Defend(bool isDefend)
    {
        if (_controller != null)
        {
            _controller.Defend(isDefend);
        }
    }

    void CastSkill(int skillId, int slot)
    {
        if (_controller != null)
        {
            _controller.CastSkillBySlot(slot);
        }
    }
    public void ButtonAttack(bool isAttack)
    {
        // Records the hold so AutoAttack() does not toggle while the player keeps the attack
        // button down.
        _isJoyButtonAttack = isAttack;

        if (_controller != null)
        {
            _controller.Attack(isAttack);
        }
    }
    void AutoAttack(bool isAttack)
    {
        if (_controller != null)
        {
            _controller.Attack(isAttack);
        }
    }

    /// <summary>
    /// Only the first icon whose SkillId matches is told about the cast.
    /// </summary>
    void OnCastSkill(int id)
    {
        for (int i = 0; i < assistSkillList.Count; i++)
        {
            AssistItemIcon icon = assistSkillList[i];
            if (icon.SkillId == id)
            {
                icon.OnCastSkill();
                break;
            }
        }
    }

    void CastAssistSkill(int skillId)
    {
        if (_controller == null)
        {
            return;
        }

        _controller.CastSkill(skillId);
    }

    /// <summary>
    /// Icon i shows the i-th selected assist id only when the current system's global config has
    /// AssistSkill == 1. For example, with 3 icons and 2 selected ids, icons 0 and 1 are shown and
    /// icon 2 is hidden.
    /// </summary>
    void UpdateAssistSkillList()
    {
        if (assistSkillList == null || assistSkillList.Count == 0)
        {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        AssistSkillMgr assist = gameMgr.Assist;
        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(gameMgr.BattlePrepareMgr.SystemType);
        bool isAssitSkillEnable = (config.AssistSkill == 1);

        for (int i = 0; i < assistSkillList.Count; i++)
        {
            AssistItemIcon icon = assistSkillList[i];
            // i <= Count - 1 is the same as i < Count, so an empty selection hides every icon.
            if (i <= assist.SelectedIds.Count - 1 && isAssitSkillEnable)
            {
                icon.gameObject.SetActive(true);
                icon.UpdateSkill(assist.SelectedIds[i]);
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }
    }
}
