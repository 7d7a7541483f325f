/*
 * Message carrying two integers, ReduceTimes and BuyTimes, that Serialize writes and Deserialize
 * reads in that fixed order.
 */
using UnityEngine;
using System;

public class ResAdvanceTrialTimesMessage : Message
{
    /// <summary>
    /// 当日剩余次数
    /// </summary>
    private Int32 _reduceTimes;

    /// <summary>
    /// 购买次数（购买成功后服务器推送）
    /// </summary>
    private Int32 _buyTimes;

    public ResAdvanceTrialTimesMessage() { }

    /// <summary>
    /// ReduceTimes goes first; because both fields are integers, exchanging these two writes would
    /// silently swap the counts a reader sees, with no error raised.
    /// </summary>
    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _reduceTimes);
        SerializeUtils.WriteInt(stream, _buyTimes);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        _reduceTimes = SerializeUtils.ReadInt(stream);
        _buyTimes = SerializeUtils.ReadInt(stream);
    }


    /// <summary>
    /// 当日剩余次数
    /// </summary>
    public Int32 ReduceTimes
    {
        get { return _reduceTimes; }
        set { _reduceTimes = value; }
    }

    /// <summary>
    /// 购买次数（购买成功后服务器推送）
    /// </summary>
    public Int32 BuyTimes
    {
        get { return _buyTimes; }
        set { _buyTimes = value; }
    }

    public override int GetId()
    {
        return 224102;
    }
}
