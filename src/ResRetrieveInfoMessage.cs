/*
 * Response message that carries only a list of HealthData beans, sent as a short count followed by
 * each bean and read back the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResRetrieveInfoMessage : Message {
    private List<HealthData> _RetrieveInfo = new List<HealthData>();

    public ResRetrieveInfoMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short) this._RetrieveInfo.Count);
        foreach (HealthData data in this._RetrieveInfo)
        {
            SerializeUtils.WriteBean(stream, data);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // The beans read here are appended to the current list; a count of zero or less leaves the
        // list untouched.
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._RetrieveInfo.Add(SerializeUtils.ReadBean<HealthData>(stream));
        }
    }

    public List<HealthData> GetRetrieveInfo()
    {
        return this._RetrieveInfo;
    }

    /// <summary>
    /// Stores the caller's list itself, so later changes the caller makes to it show up in
    /// Serialize.
    /// </summary>
    public void SetRetrieveInfo(List<HealthData> RetrieveInfo)
    {
        this._RetrieveInfo = RetrieveInfo;
    }

    public override int GetId()
    {
        return 813100;
    }
}
