/*
 * Keeps the client's list of passive skills, each with an id, a level and an owning character.
 * Every add, level change and removal is reported through OnPassiveSkillChangedEvent with the
 * affected entry and the kind of update. Ids stay unique: lookups use a linear search by id,
 * adding an existing id is ignored, and a level-up or removal of an unknown id does nothing. The
 * list is cleared when OnLogin runs with isInit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passive skill information
/// </summary>
public class PassiveSkillInfo
{
    public int id;
    public int level;
    public int characterId;
};

/// <summary>
/// Client skill manager
/// </summary>
public class SkillManger : GameSystem
{
    // currently skill list
    private List<PassiveSkillInfo> _skillList = new List<PassiveSkillInfo>();
    public event Callback<PassiveSkillInfo,PassiveSkillUpdateType> OnPassiveSkillChangedEvent;

    #region Public

    public override void Destroy()
    {
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit) return;

        _skillList.Clear();
    }

    /// <summary>
    /// Add a passive skill
    /// </summary>
    public void AddPassiveSkill(int id, int level, int characterId)
    {
        // A duplicate id leaves the existing entry's level and character unchanged; the warning
        // appears only when Global.DEBUG is set.
        int index = GetPassiveSkillIndexById(_skillList, id);
        if (index != -1)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill: {0} is already exist!", id));
            }
            return;
        }
        PassiveSkillInfo skillInfo = new PassiveSkillInfo();
        skillInfo.id = id;
        skillInfo.level = level;
        skillInfo.characterId = characterId;

        _skillList.Add(skillInfo);

        if (OnPassiveSkillChangedEvent != null)
        {
            OnPassiveSkillChangedEvent(skillInfo,PassiveSkillUpdateType.Add);
        }
    }

    public void PassiveLevelUp(int id, int level)
    {
        int index = GetPassiveSkillIndexById(_skillList, id);
        if (index < 0)
        {
            return;
        }
        PassiveSkillInfo skill = _skillList[index];
        // An unchanged level returns early so listeners are not told about a no-op.
        if (skill.level == level)
        {
            return;
        }
        // The entry is changed in place, so the event receives the same object the list already
        // holds.
        skill.level = level;
        if (OnPassiveSkillChangedEvent != null)
        {
            OnPassiveSkillChangedEvent(skill, PassiveSkillUpdateType.LevelUp);
        }
    }
    /// <summary>
    /// Remove passive skill
    /// </summary>
    public void RemovePassiveSkill(int id)
    {
        int index = GetPassiveSkillIndexById(_skillList, id);
        if (index < 0)
        {
            return;
        }
        // The entry is read before removal so listeners still get its data after it leaves the
        // list.
        PassiveSkillInfo skillInfo = _skillList[index];
        _skillList.RemoveAt(index);
        if (OnPassiveSkillChangedEvent != null)
        {
            OnPassiveSkillChangedEvent(skillInfo, PassiveSkillUpdateType.Remove);
        }
    }

    /// <summary>
    /// Static and usable on any list; returns the first index whose id matches, or -1 when none
    /// does, including for an empty list.
    /// </summary>
    public static int GetPassiveSkillIndexById(List<PassiveSkillInfo> skillList, int id)
    {
        for (int i = 0; i < skillList.Count; ++i)
        {
            PassiveSkillInfo skill = skillList[i];
            if (skill.id == id)
            {
                return i;
            }
        }
        return -1;
    }

    #endregion
}
