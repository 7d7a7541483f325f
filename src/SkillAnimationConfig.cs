/*
 * Scene singleton that holds per-skill animation settings looked up by id, plus a fixed table
 * mapping skill slots and phases to Animator state names. Phases and slots are 1-based: callers
 * pass 1 for the first one, and the code subtracts one before indexing. A lookup that misses logs
 * a warning when Global.DEBUG is set and returns a default value instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能动画配置数据
/// </summary>
public class SkillAnimationConfig : SceneSingleton<SkillAnimationConfig>, ISerializationCallbackReceiver
{
    [Serializable]
    public struct PhaseConfig
    {
        public SkillPhaseFinishCondition condition;
        public float conditionParm1;
        public float conditionParm2;

        public string animation;
    }

    [Serializable]
    public struct AnimationConfig
    {
        public int id;
        public PhaseConfig[] phases;
        public float loopPlaybackDelay;
        public SkillPreviewSpawnPos previewPos;

        /// <summary>
        /// 技能阶段数量
        /// </summary>
        public int SkillPhaseCount
        {
            get { return phases.Length; }
        }

        /// <summary>
        /// 获取某阶段配置，注意phase是从1开始的
        /// </summary>
        public PhaseConfig GetPhaseConfig(int phase)
        {
            int index = phase - 1;
            // Phase 1 maps to phases[0]. Phase 0 or a phase past the end returns a zeroed
            // PhaseConfig whose animation is null. The warning prints the index, not the phase.
            if (index < 0 || index >= phases.Length)
            {
                if (Global.DEBUG)
                    Debug.LogWarning("Invalid phase " + index);
                return new PhaseConfig();
            }

            return phases[index];
        }
    }

    public const int MAX_SKILL_ANIM_SLOT = 8;
    public const int MAX_SKILL_PHASE = 2;
    /// <summary>
    /// Format string: with 3 and 2 it gives "Skill3_p2".
    /// </summary>
    public const string SKILL_ORIGINAL_CLIP = "Skill{0}_p{1}";

    [SerializeField]
    private List<AnimationConfig> _skillAnimations;

    public List<AnimationConfig> SkillAnimations
    {
        get { return _skillAnimations; }
    }

    /// <summary>
    /// Returned by GetConfig when nothing matches: id 0, no phases (SkillPhaseCount 0) and the
    /// Middle preview position.
    /// </summary>
    private AnimationConfig _defaultAnimation = new AnimationConfig()
    {
        id = 0,
        phases = new PhaseConfig[0],
        previewPos = SkillPreviewSpawnPos.Middle,
    };

    public void OnAfterDeserialize()
    {
        // Runs the singleton's Awake after Unity deserializes this component.
        Awake();
    }

    public void OnBeforeSerialize()
    {

    }

    public AnimationConfig GetConfig(int id)
    {
        if (_skillAnimations == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Skill animation config is null!");
            return _defaultAnimation;
        }

        AnimationConfig config;
        // Linear search in which the first entry with a matching id wins. Since AnimationConfig is
        // a struct the result is a copy, but its phases array is shared.
        for (int i = 0; i < _skillAnimations.Count; i++)
        {
            config = _skillAnimations[i];
            if (config.id == id)
            {
                return config;
            }
        }

        if (Global.DEBUG)
            Debug.LogWarning("Failed to find skill animation config for: " + id);
        return _defaultAnimation;
    }

    public struct SkillAnimatorState
    {
        private string[] _animatorStates;
        public SkillAnimatorState(string[] animatorStates)
        {
            _animatorStates = animatorStates;
        }

        /// <summary>
        /// Uses the same 1-based rule as GetPhaseConfig; an invalid phase returns an empty string.
        /// </summary>
        public string GetPhaseAnimatorState(int phase)
        {
            int index = phase - 1;
            if (index < 0 || index >= _animatorStates.Length)
            {
                if (Global.DEBUG)
                    Debug.LogWarning(string.Format("Invalid phase {0}", index));
                return string.Empty;
            }

            return _animatorStates[index];
        }
    }

    /// <summary>
    /// Eight slots with two phases each, matching MAX_SKILL_ANIM_SLOT and MAX_SKILL_PHASE.
    /// </summary>
    private static readonly SkillAnimatorState[] skillAnimatorStateConfig = new SkillAnimatorState[MAX_SKILL_ANIM_SLOT]
    {
        new SkillAnimatorState(new []{"Skill Attack.Skill 1", "Skill Attack.Skill 1 Phase 2"}),
        new SkillAnimatorState(new []{"Skill Attack.Skill 2", "Skill Attack.Skill 2 Phase 2"}),
        new SkillAnimatorState(new []{"Skill Attack.Skill 3", "Skill Attack.Skill 3 Phase 2"}),
        new SkillAnimatorState(new []{"Skill Attack.Skill 4", "Skill Attack.Skill 4 Phase 2"}),
        new SkillAnimatorState(new []{"Skill Attack.Skill 5", "Skill Attack.Skill 5 Phase 2"}),
        new SkillAnimatorState(new []{"Skill Attack.Skill 6", "Skill Attack.Skill 6 Phase 2"}),
        new SkillAnimatorState(new []{"Skill Attack.Skill 7", "Skill Attack.Skill 7 Phase 2"}),
        new SkillAnimatorState(new []{"Skill Attack.Skill 8", "Skill Attack.Skill 8 Phase 2"}),
    };

    public static string GetSkillAnimatorState(int skillSlot, int phase)
    {
        // Example: slot 3, phase 2 gives slot index 2 and then "Skill Attack.Skill 3 Phase 2".
        // Slot 0 or slot 9 returns an empty string.
        int slot = skillSlot - 1;
        if (slot < 0 || slot >= MAX_SKILL_ANIM_SLOT)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Invalid skill slot {0}", skillSlot));
            return string.Empty;
        }

        return skillAnimatorStateConfig[slot].GetPhaseAnimatorState(phase);
    }
}
