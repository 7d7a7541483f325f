/*
 * Message carrying a list of ActivityInstanceInfo records, written as a 16-bit count and then each
 * record through the SerializeUtils bean calls; Deserialize rebuilds the list in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResActivityInstanceListMessage : Message
{
    private List<ActivityInstanceInfo> _actInfoList = new List<ActivityInstanceInfo>();

    public ResActivityInstanceListMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        // Example: two records produce count 2, then the first record's fields, then the second's.
        SerializeUtils.WriteShort(stream, (Int16)_actInfoList.Count);
        for(int _actInfoListIndex = 0; _actInfoListIndex < _actInfoList.Count; _actInfoListIndex++)
        {
            SerializeUtils.WriteBean(stream, _actInfoList[_actInfoListIndex]);
        }
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // A new list is built on every read, so the getter returns only the records just decoded.
        _actInfoList = new List<ActivityInstanceInfo>();
        Int16 ReadActInfoListCount = SerializeUtils.ReadShort(stream);
        for(int _actInfoListIndex = 0; _actInfoListIndex < ReadActInfoListCount; _actInfoListIndex++)
        {
            _actInfoList.Add(SerializeUtils.ReadBean<ActivityInstanceInfo>(stream));
        }
    }

    public List<ActivityInstanceInfo> GetActInfoList()
    {
        return _actInfoList;
    }

    public void SetActInfoList(List<ActivityInstanceInfo> actInfoList)
    {
        _actInfoList = actInfoList;
    }

    public override int GetId()
    {
        return 833203;
    }
}
