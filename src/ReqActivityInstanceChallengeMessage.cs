/*
 * Message carrying an activity ID, a character ID and two ID lists, one of Int32 and one of Int64.
 * Each list goes on the wire as a 16-bit count followed by its elements, and Deserialize rebuilds
 * both lists in the order Serialize wrote them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReqActivityInstanceChallengeMessage : Message
{
    private Int32 _actId;

    private Int32 _charId;

    private List<Int32> _supIds = new List<Int32>();

    private List<Int64> _otherSupIds = new List<Int64>();

    public ReqActivityInstanceChallengeMessage() { }

    /// <summary>
    /// Example: actId 3, charId 9, supIds [5, 7] and an empty otherSupIds are written as 3, 9,
    /// count 2, 5, 7, count 0.
    /// </summary>
    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _actId);
        SerializeUtils.WriteInt(stream, _charId);
        // The cast keeps only the low 16 bits of the count, the width the reader uses as its loop
        // bound.
        SerializeUtils.WriteShort(stream, (Int16)_supIds.Count);
        for(int _supIdsIndex = 0; _supIdsIndex < _supIds.Count; _supIdsIndex++)
        {
            SerializeUtils.WriteInt(stream, _supIds[_supIdsIndex]);
        }
        SerializeUtils.WriteShort(stream, (Int16)_otherSupIds.Count);
        for(int _otherSupIdsIndex = 0; _otherSupIdsIndex < _otherSupIds.Count; _otherSupIdsIndex++)
        {
            SerializeUtils.WriteLong(stream, _otherSupIds[_otherSupIdsIndex]);
        }
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        _actId = SerializeUtils.ReadInt(stream);
        _charId = SerializeUtils.ReadInt(stream);
        // Fresh lists replace whatever the instance held, so decoded elements are not mixed with
        // earlier ones.
        _supIds = new List<Int32>();
        Int16 ReadSupIdsCount = SerializeUtils.ReadShort(stream);
        for(int _supIdsIndex = 0; _supIdsIndex < ReadSupIdsCount; _supIdsIndex++)
        {
            _supIds.Add(SerializeUtils.ReadInt(stream));
        }
        _otherSupIds = new List<Int64>();
        Int16 ReadOtherSupIdsCount = SerializeUtils.ReadShort(stream);
        for(int _otherSupIdsIndex = 0; _otherSupIdsIndex < ReadOtherSupIdsCount; _otherSupIdsIndex++)
        {
            _otherSupIds.Add(SerializeUtils.ReadLong(stream));
        }
    }

    public Int32 actId
    {
        get { return _actId; }
        set { _actId = value; }
    }
    public Int32 charId
    {
        get { return _charId; }
        set { _charId = value; }
    }

    public List<Int32> GetSupIds()
    {
        return _supIds;
    }

    /// <summary>
    /// The setters store the caller's list reference itself, so later changes to that list show up
    /// in the next Serialize.
    /// </summary>
    public void SetSupIds(List<Int32> supIds)
    {
        _supIds = supIds;
    }

    public List<Int64> GetOtherSupIds()
    {
        return _otherSupIds;
    }

    public void SetOtherSupIds(List<Int64> otherSupIds)
    {
        _otherSupIds = otherSupIds;
    }

    public override int GetId()
    {
        return 833100;
    }
}
