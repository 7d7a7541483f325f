/*
 * Holds a list of ints that Serialize writes as a short count followed by each int, and that
 * Deserialize reads back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class AssistSkillInfo : IMessageSerialize {
    private List<int> _id = new List<int>();

    public AssistSkillInfo()
    {
    }

    public void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short) this._id.Count);
        foreach (int num in this._id)
        {
            SerializeUtils.WriteInt(stream, num);
        }
    }

    public void Deserialize(Stream stream)
    {
        // The ids read here are appended to the current list, so a reused instance keeps its
        // earlier ids. A count of zero or less adds none.
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._id.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<int> GetId()
    {
        return this._id;
    }

    public void SetId(List<int> id)
    {
        this._id = id;
    }
}
