/*
 * Displays the bound attacker's skills with their cooldown state and pops up a skill name whenever
 * the attacker casts. SetActor rebinds the panel: UnInit releases the previous attacker, then Init
 * subscribes to OnCastSkillEvent, puts each skill into the SkillItem at its configured slot and
 * starts a repeating unscaled timer that ticks those items. On a cast, the skill name is shown in
 * a SkillBubble placed over the actor by projecting through the main camera and then the UI
 * camera. Disabling or destroying the component unbinds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillCoolDownPanel : MonoBehaviour
{
    /// <summary>
    /// Seconds of unscaled time between cooldown refreshes of the active skill items.
    /// </summary>
    const float TICK_INTERVAL = 0.1f;

    #region Member Variables

    public List<SkillItem> skillItemList;
    public SkillBubble[] skillBubbles;

    private ActorAttackState _attacker;
    private ActorBasicState _actor;
    private Transform _targetTransform;
    /// <summary>
    /// Holds the items filled by the last Init; only these are ticked, so Tick never reaches an
    /// item without a skill.
    /// </summary>
    private List<SkillItem> _activeSkillItemList = new List<SkillItem>();
    private Camera _uiCamera;
    private TimerEvent _tickTimer;
    /// <summary>
    /// Guards Init and UnInit so each runs at most once per binding.
    /// </summary>
    private bool _isInitialized;

    /// <summary>
    /// Reused scratch list of free bubble indices, cleared on every SkillPop.
    /// </summary>
    private List<int> _useableSkillBubble = new List<int>();
    private bool _isShowSkillState = true;

    #endregion

    #region properties

    public bool IsShowSkillState
    {
        get { return _isShowSkillState; }
        // Turning the state off hides the items at once; turning it back on only takes effect at
        // the next Init, for example through the next SetActor.
        set
        {
            if (_isShowSkillState == value)
            {
                return;
            }
            _isShowSkillState = value;
            if (!_isShowSkillState)
            {
                HideSkillItem();
            }
        }
    }

    #endregion

    #region Mono Methods

    void Start()
    {
        // SkillPop uses this UI camera to turn viewport coordinates into UI world positions.
        _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        // A null entry is only logged, and only in debug builds; nothing is removed or repaired.
        for (int i = 0; i < skillItemList.Count; i++)
        {
            if (skillItemList[i] == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Skill item list is invalid!");
                }
                return;
            }
        }
    }

    void OnDisable()
    {
        UnInit();
    }

    void OnDestroy()
    {
        UnInit();
    }

    #endregion

    #region public methods

    public void SetActor(ActorAttackState attacker)
    {
        // Rebinding always releases the previous attacker first; a null argument leaves the panel
        // unbound.
        if (_attacker != null)
        {
            UnInit();
        }

        if (attacker == null)
        {
            return;
        }
        _attacker = attacker;

        Init();
    }

    #endregion

    #region private methods

    private void UnInit()
    {
        if (!_isInitialized)
        {
            return;
        }
        // Cleared before the work below, so a second call, such as OnDestroy after OnDisable,
        // returns at once.
        _isInitialized = false;

        if (_attacker != null)
        {
            _attacker.OnCastSkillEvent -= OnCastSkill;
        }

        _attacker = null;
        _actor = null;
        _targetTransform = null;

        HideSkillBubbles();
        HideSkillItem();

        if (_tickTimer != null)
        {
            _tickTimer.Cancel();
            _tickTimer = null;
        }
    }

    private void Init()
    {
        if (_isInitialized || _attacker == null)
        {
            return;
        }

        _attacker.OnCastSkillEvent += OnCastSkill;
        _actor = _attacker.Actor;
        _targetTransform = _actor.CachedTransform;

        // Items are reset before filling, so any slot with no matching skill stays hidden.
        HideSkillItem();

        if (_isShowSkillState)
        {
            int skillCount = skillItemList.Count;
            var skillConfig = Singleton<ConfigManager>.Instance.Skill;
            var skillList = _attacker.SkillList;
            for (int i = 0; i < skillList.Count; i++)
            {
                var skillInstance = skillList[i];
                int skillId = skillInstance.Id;
                SkillConfig config = skillConfig.GetConfigById(skillId);

                if (config == null)
                {
                    continue;
                }
                // Slots are 1-based, so slot 1 uses skillItemList[0]. With 4 items, a skill with
                // slot 0 or 5 is skipped, as is any skill with no config.
                int slot = config.Slot;
                if (slot <= 0 || slot > skillCount)
                {
                    continue;
                }
                SkillItem item = skillItemList[slot - 1];
                item.Init(skillInstance);
                _activeSkillItemList.Add(item);
            }
        }

        // The timer starts even when skill state is hidden; in that case it ticks an empty list.
        _tickTimer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, TICK_INTERVAL, TimeType.Unscaled);
        _isInitialized = true;
    }

    private void HideSkillItem()
    {
        for (int i = 0, count = skillItemList.Count; i < count; i++)
        {
            var item = skillItemList[i];
            item.UnInit();
        }

        _activeSkillItemList.Clear();
    }

    private void HideSkillBubbles()
    {
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            skillBubbles[i].Hide();
        }
    }

    private void SkillPop(string skillName)
    {
        int bubbleCount = skillBubbles.Length;
        if (bubbleCount == 0)
        {
            return;
        }

        // Despite its name, this holds the actor's world position. The main camera maps it to a
        // viewport point, and the UI camera then maps that point to a UI-space world position.
        Vector3 targetScreenPosition = _targetTransform.position;

        Camera mainCamera = Singleton<GameSceneManager>.Instance.MainCamera;
        Vector3 worldPosition = mainCamera.WorldToViewportPoint(targetScreenPosition);
        Vector3 uiPosition = _uiCamera.ViewportToWorldPoint(worldPosition);

        _useableSkillBubble.Clear();

        for (int i = 0; i < bubbleCount; i++)
        {
            if (!skillBubbles[i].IsShowing)
            {
                _useableSkillBubble.Add(i);
            }
        }

        // A free bubble is picked at random. When none is free the list is empty and bubble 0 is
        // reused, which restarts its display.
        int randomIndex = UnityEngine.Random.Range(0, _useableSkillBubble.Count);
        int index = _useableSkillBubble.Count == 0 ? 0 : _useableSkillBubble[randomIndex];

        skillBubbles[index].Show(skillName, uiPosition);
    }

    private void OnCastSkill(int skillId)
    {
        SkillConfig skillConfig = Singleton<ConfigManager>.Instance.Skill.GetConfigById(skillId);
        if (skillConfig != null)
        {
            SkillPop(LanUtil.GetLanStr(skillConfig.Name));
        }
    }

    /// <summary>
    /// Each tick lets every active item refresh its remaining cooldown.
    /// </summary>
    private void Tick()
    {
        for (int i = 0; i < _activeSkillItemList.Count; i++)
        {
            _activeSkillItemList[i].Tick();
        }
    }

    #endregion
}
