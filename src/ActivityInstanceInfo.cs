/*
 * Holds one activity instance's ID, daily challenge count, countdown and finish flag, and writes
 * or reads them as one record through SerializeUtils. Serialize and Deserialize walk the fields in
 * the same order, so a field added to one must be added at the same place in the other.
 */
using UnityEngine;
using System;

public class ActivityInstanceInfo : IMessageSerialize
{
    /// <summary>
    /// 类型的id
    /// </summary>
    private Int32 _actId;

    /// <summary>
    /// 今日已经挑战次数
    /// </summary>
    private Int32 _dailyCount;

    /// <summary>
    /// 倒计时(这个倒计时是指距离结束关闭）
    /// </summary>
    private Int32 _countDown;

    /// <summary>
    /// 今天是否全部完成 1是0否
    /// </summary>
    private Byte _isFinish;

    public ActivityInstanceInfo() { }

    /// <summary>
    /// Writes the three Int32 fields and then the single byte flag; a reader must take them in
    /// exactly this order or every later field shifts.
    /// </summary>
    public void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _actId);
        SerializeUtils.WriteInt(stream, _dailyCount);
        SerializeUtils.WriteInt(stream, _countDown);
        SerializeUtils.WriteByte(stream, _isFinish);
    }

    /// <summary>
    /// Reads in the order Serialize writes; _isFinish is kept as a raw byte, so values other than 0
    /// and 1 pass through unchanged.
    /// </summary>
    public void Deserialize(System.IO.Stream stream)
    {
        _actId = SerializeUtils.ReadInt(stream);
        _dailyCount = SerializeUtils.ReadInt(stream);
        _countDown = SerializeUtils.ReadInt(stream);
        _isFinish = SerializeUtils.ReadByte(stream);
    }


    /// <summary>
    /// 类型的id
    /// </summary>
    public Int32 actId
    {
        get { return _actId; }
        set { _actId = value; }
    }

    /// <summary>
    /// 今日已经挑战次数
    /// </summary>
    public Int32 dailyCount
    {
        get { return _dailyCount; }
        set { _dailyCount = value; }
    }

    /// <summary>
    /// 倒计时(这个倒计时是指距离结束关闭）
    /// </summary>
    public Int32 countDown
    {
        get { return _countDown; }
        set { _countDown = value; }
    }

    /// <summary>
    /// 今天是否全部完成 1是0否
    /// </summary>
    public Byte isFinish
    {
        get { return _isFinish; }
        set { _isFinish = value; }
    }
}
