/*
 * Turns an actor's battle events into floating HUD text. Start reads the required ActorAttackState
 * and subscribes to health, restrain and hurt events on it and on its Actor. When
 * dashAndSkillFailedTip is set, it also subscribes to the dash and skill failure events, and
 * OnDestroy removes the same handlers. Each handler fetches the scene's DynamicHudManager, takes a
 * text, colour, scale and duration from it, and places the text at the actor's cached position.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 战斗通用的HUD的类
/// </summary>
[RequireComponent(typeof(ActorAttackState))]
public class ActorBattleHudEffect : MonoBehaviour
{
    /// <summary>
    /// Goes before the floored value of critical hits, so a crit that works out to -95.4 shows as
    /// "Crit -96".
    /// </summary>
    private const string CRIT_PRIFIX = "Crit ";
    /// <summary>
    /// Read in Start and again in OnDestroy to decide which failure events to add and remove, so it
    /// must not change in between or the removals won't match the additions.
    /// </summary>
    public bool dashAndSkillFailedTip;

    private ActorAttackState _attack;
    private Transform _cachedTransform;
    /// <summary>
    /// Set only at the end of Start, so OnDestroy skips unsubscribing for an object that was
    /// destroyed before Start ran.
    /// </summary>
    private bool _isInitialized;

    private void Start()
    {
        _attack = GetComponent<ActorAttackState>();
        ActorBasicState actor = _attack.Actor;
        actor.OnHealthChangedEvent += OnHealthChanged;
        actor.OnRestrainEvent += OnRestrain;
        _attack.OnHurtEvent += OnHurt;

        if (dashAndSkillFailedTip)
        {
            actor.OnDashFailedEvent += OnDashFailed;
            _attack.OnCastSkillFailedEvent += OnCastSkillFailed;
        }

        // Cached once so that every handler reads the position from this reference.
        _cachedTransform = transform;

        _isInitialized = true;
    }

    private void OnDestroy()
    {
        if (!_isInitialized)
        {
            return;
        }
        if (_attack != null)
        {
            ActorBasicState actor = _attack.Actor;
            actor.OnHealthChangedEvent -= OnHealthChanged;
            actor.OnRestrainEvent -= OnRestrain;
            _attack.OnHurtEvent -= OnHurt;

            if (dashAndSkillFailedTip)
            {
                actor.OnDashFailedEvent -= OnDashFailed;
                _attack.OnCastSkillFailedEvent -= OnCastSkillFailed;
            }
        }
    }

    private void OnHurt()
    {
        AttackBlock attackBlock = _attack.AttackBlock;
        // A block with an empty word effect plays nothing, and the word appears at the hurt
        // position rather than at the actor's transform.
        if (attackBlock.soundWordEffect != string.Empty)
        {
            SceneSingleton<DynamicHudManager>.Instance.PlaySoundWordEffect(attackBlock.soundWordEffect, _attack.HurtPosition);
        }
    }

    private void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType miscType)
    {
        // Shows nothing when the delta equals the actor's current Health value.
        if (_attack.Actor.Health == delta)
        {
            return;
        }

        // No numbers are shown at all during IchigoTrial battles.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.IchigoTrial)
        {
            return;
        }
        DynamicHudManager hudManager = SceneSingleton<DynamicHudManager>.Instance;
        if (hudManager == null)
        {
            return;
        }
        UnifiedHudText hudText = hudManager.defaultHudText;
        Vector3 position = _cachedTransform.position;
        // Only losses of Basic or CritHurt type get a random ±10% scale: a delta of -100 becomes a
        // value between -110 and -90. SoulPressHurt and all gains keep their exact value.
        if (delta < 0 && IsNeedRandom(miscType))
        {
            delta = UnityEngine.Random.Range(0.9f, 1.1f) * delta;
        }

        // SoulPressHurt and CritHurt are matched before the sign test, so they use their own style
        // whatever the sign. All other types split into the hurt style for negative deltas and the
        // recover style for zero or positive ones.
        if (miscType == ActorBasicState.HpChangeMiscType.SoulPressHurt)
        {
            StringBuilder sb = Global.defaultStringBuilder;
            sb.Clear();
            // The shared builder is cleared first and turned into a string at once, because other
            // handlers write to the same instance. FloorToInt rounds toward negative infinity, so
            // -95.4 shows as -96.
            string str = sb.AppendNumber(Mathf.FloorToInt(delta)).ToString();
            hudText.Add(str, hudManager.soulPressHurtColor, hudManager.soulPressHurtFontScale, hudManager.soulPressHurtDuration, position);
        }
        else if (miscType == ActorBasicState.HpChangeMiscType.CritHurt)
        {
            StringBuilder sb = Global.defaultStringBuilder;
            sb.Clear();
            // A scaled crit of -95.4 is floored to -96 and prefixed, giving "Crit -96".
            string str = (sb.Append(CRIT_PRIFIX).AppendNumber(Mathf.FloorToInt(delta))).ToString();
            hudText.Add(str, hudManager.cirtHurtColor, hudManager.cirtHurtFontScale, hudManager.cirtHurtDuration, position);
        }
        else if (delta < 0)
        {
            // Basic losses arrive here already scaled, and the float overload of Add formats the
            // number itself.
            hudText.Add(delta, hudManager.hurtColor, hudManager.hurtFontScale, hudManager.hurtDuration, position);
        }
        else
        {
            hudText.Add(delta, hudManager.recoverColor, hudManager.recoverFontScale, hudManager.recoverDuration, position);
        }
    }

    /// <summary>
    /// 需要随机的
    /// </summary>
    private bool IsNeedRandom(ActorBasicState.HpChangeMiscType miscType)
    {
        // True for Basic and CritHurt only.
        return miscType == ActorBasicState.HpChangeMiscType.Basic || miscType == ActorBasicState.HpChangeMiscType.CritHurt;
    }

    private void OnRestrain(float restrianValue)
    {
        // Shows the restrain value floored to an int (12.7 as 12) in the restrain style, with no
        // random scaling.
        DynamicHudManager hudManager = SceneSingleton<DynamicHudManager>.Instance;
        if (hudManager == null)
        {
            return;
        }
        UnifiedHudText hudText = hudManager.defaultHudText;
        Vector3 position = _cachedTransform.position;
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        string str = sb.AppendNumber(Mathf.FloorToInt(restrianValue)).ToString();
        hudText.Add(str, hudManager.restrainColor, hudManager.restrainScale, hudManager.restrainDuration, position);
    }

    private void OnCastSkillFailed(SkillState skillState)
    {
        DynamicHudManager hudManager = SceneSingleton<DynamicHudManager>.Instance;
        UnifiedHudText hudText = hudManager.castSkillFailedHudText;
        Vector3 position = _cachedTransform.position;
        // A state with the Cooling flag set picks one text id and any other state picks the other.
        // Both go to castSkillFailedHudText, not the default HUD text.
        string skillStateStr = (skillState & SkillState.Cooling) != 0 ? LanUtil.GetLanStr(51) : LanUtil.GetLanStr(50);
        // The arguments pass scale before duration, matching the other Add calls in
        // this file.
        hudText.Add(skillStateStr, hudManager.actionFailedColor, hudManager.actionFailedScale, hudManager.actionFailedDuration, position);
    }

    private void OnDashFailed(DashFailedType failedType)
    {
        DynamicHudManager hudManager = SceneSingleton<DynamicHudManager>.Instance;
        UnifiedHudText hudText = hudManager.castSkillFailedHudText;
        Vector3 position = _cachedTransform.position;
        // Only DashFailedType.Cooling selects the first text id, and every other failure type
        // shares the second.
        int langId = (failedType == DashFailedType.Cooling) ? 3851 : 3852;
        hudText.Add(LanUtil.GetLanStr(langId), hudManager.actionFailedColor, hudManager.actionFailedScale, hudManager.actionFailedDuration, position);
    }
}
