/*
 * Message carrying a list of integer trial IDs. Serialize writes a 16-bit count and then each ID,
 * and Deserialize reads the count and adds that many IDs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResAdvanceTrialInfoMessage : Message
{
    /// <summary>
    /// 已通关的试炼ID列表
    /// </summary>
    private List<Int32> _passedAdvanceTrialIdList = new List<Int32>();

    public ResAdvanceTrialInfoMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        // The count comes first so the reader knows how many integers follow; an empty list writes
        // only 0.
        SerializeUtils.WriteShort(stream, (Int16)_passedAdvanceTrialIdList.Count);
        foreach(Int32 _passedAdvanceTrialIdListElement in _passedAdvanceTrialIdList)
        {
            SerializeUtils.WriteInt(stream, _passedAdvanceTrialIdListElement);
        }
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // No new list is made here: the IDs are appended to the list the instance already holds,
        // which starts empty on a new instance.
        Int16 ReadPassedAdvanceTrialIdListCount = SerializeUtils.ReadShort(stream);
        for(int _passedAdvanceTrialIdListIndex = 0; _passedAdvanceTrialIdListIndex < ReadPassedAdvanceTrialIdListCount; _passedAdvanceTrialIdListIndex++)
        {
            _passedAdvanceTrialIdList.Add(SerializeUtils.ReadInt(stream));
        }
    }

    /// <summary>
    /// 已通关的试炼ID列表
    /// </summary>
    public List<Int32> GetPassedAdvanceTrialIdList()
    {
        return _passedAdvanceTrialIdList;
    }

    /// <summary>
    /// 已通关的试炼ID列表
    /// </summary>
    public void SetPassedAdvanceTrialIdList(List<Int32> passedAdvanceTrialIdList)
    {
        _passedAdvanceTrialIdList = passedAdvanceTrialIdList;
    }

    public override int GetId()
    {
        return 224103;
    }
}
