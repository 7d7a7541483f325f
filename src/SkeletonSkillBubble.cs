/*
 * Shows pop-up bubbles that name the skeleton passive skills of one camp. The OpenClosePanel on
 * the same object drives the lifecycle. Opening subscribes to LevelManager's SkeletonAppearEvent
 * and starts a repeating unscaled timer that ticks the visible bubbles, and closing removes both.
 * When a skeleton of the matching camp appears, the component binds to its buff trigger event and
 * first replays the skeleton skills already triggered. Each qualifying trigger puts the skill's
 * localized name into the first free bubble item, and that item hides itself on a later tick once
 * its duration has passed.
 */
using UnityEngine;

public class SkeletonSkillBubble : MonoBehaviour
{
    #region Members

    public float interval = 0.1f;
    public SkeletonSkillBubbleItem[] skillBubbles;
    /// <summary>
    /// Only skeletons whose attack camp equals this value are tracked.
    /// </summary>
    public Camp camp;

    /// <summary>
    /// Attack state of the currently bound skeleton; null while none is bound.
    /// </summary>
    private ActorAttackState _attacker;
    private OpenClosePanel _openClosePanel;
    private TimerEvent _timerEvent;

    #endregion

    #region Mono

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;
    }

    #endregion

    #region Event Handle

    private void OnOpenStart(object param)
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;

        levelMgr.SkeletonAppearEvent += OnSkeletonAppear;
        // Reopening starts from a clean state: any earlier skeleton binding is dropped and every
        // bubble is hidden before the timer is recreated.
        UnInit();
        ClearTime();
        // Fires every interval seconds of unscaled time (0.1 by default), which bounds how late a
        // bubble hides after its duration ends.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, interval, TimeType.Unscaled);
    }

    private void ClearTime()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    private void Tick()
    {
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            SkeletonSkillBubbleItem item = skillBubbles[i];
            if (!item.IsShowing)
            {
                continue;
            }
            item.Tick();
        }
    }

    private void OnCloseStart()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;

        levelMgr.SkeletonAppearEvent -= OnSkeletonAppear;
        ClearTime();
        UnInit();
    }

    private void Init(ActorBasicState actor)
    {
        // Switching skeletons first unbinds the old one, so its buff events stop reaching this
        // component.
        if (_attacker != null)
        {
            UnInit();
        }
        // A null actor leaves the component unbound with all bubbles hidden; this is how a
        // disappearing skeleton is handled.
        if (actor == null)
        {
            return;
        }
        
        _attacker = actor.Attack;
        _attacker.Actor.OnTriggerBuffEvent += OnTriggerBuff;
        InitShowSkillPop();
    }

    private void OnSkeletonAppear(ActorBasicState actor, bool isAppear)
    {
        if (actor.Attack.Camp != camp)
        {
            return;
        }

        // An appearing skeleton of this camp rebinds the component, and a disappearing one clears
        // it.
        Init(isAppear ? actor : null);
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnCloseStart;
        }
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.SkeletonAppearEvent -= OnSkeletonAppear;
        }
        ClearTime();
        if (_attacker != null)
        {
            _attacker.Actor.OnTriggerBuffEvent -= OnTriggerBuff;
            _attacker = null;
        }
    }

    #endregion

    #region Private Method

    private void UnInit()
    {
        if (_attacker != null)
        {
            _attacker.Actor.OnTriggerBuffEvent -= OnTriggerBuff;
        }
        _attacker = null;
        HideSkillBubbles();
    }

    /// <summary>
    /// Replays each configured skeleton skill that the attacker has already triggered, so skills
    /// that became active before the binding still get a bubble.
    /// </summary>
    private void InitShowSkillPop()
    {
        var skeletonConfig = Singleton<ConfigManager>.Instance.SkeletonSkillsConfig;
        var configList = skeletonConfig.ConfigList;
        for (int i = 0; i < configList.Count; i++)
        {
            int skillId = configList[i].Skillid;
            if (_attacker.IsTriggPassiveSkill(skillId))
            {
                OnTriggerBuff(camp, FormType.Skeleton, skillId, true);
            }
        }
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
        // Bubbles are taken in array order; when all are showing, the name is dropped and no
        // bubble is replaced.
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            SkeletonSkillBubbleItem skillBubble = skillBubbles[i];
            if (!skillBubble.IsShowing)
            {
                skillBubble.Show(skillName);
                break;
            }
        }
    }

    private void OnTriggerBuff(Camp camp, FormType formType, int skillId, bool isAdd)
    {
        // Ignores removals and non-skeleton forms. The camp argument is not checked here because
        // camp filtering already happened when the skeleton was bound in OnSkeletonAppear.
        if (!isAdd || formType != FormType.Skeleton)
        {
            return;
        }
        if (!SoulSkeletonMgr.IsSkeletonSkill(skillId))
        {
            return;
        }

        var skillMgr = Singleton<PassiveSkillManager>.Instance;
        PassiveSkill skill = skillMgr.GetTemplate(skillId);
        string skillName = LanUtil.GetLanStr(skill.NameId);
        if (Global.LOG)
        {
            Debug.Log(string.Format(
                "SkeletonSkillBubble camp:{0} skillId:{1} name:{2} time:{3}",
                _attacker.Camp, skillId, skillName, Singleton<TimeManager>.Instance.SystemTime));
        }

        SkillPop(skillName);
    }

    #endregion
}
