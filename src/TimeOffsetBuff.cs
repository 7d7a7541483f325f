/*
 * Changes the remaining time of a FadeToBlackBuff on the target when enabled. With Add it adds
 * this level's offset to the remaining time; with Reset it sets the remaining time to the offset;
 * with ResetToInit it passes the current remaining time back to ResetLeftTime. Nothing happens
 * when the target's SpecialState.IsDebar is set or the target has no FadeToBlackBuff, and
 * disabling does nothing.
 */
using UnityEngine;

public class TimeOffsetBuff : Buff
{
    private float[] _values;         /*数值集合*/
    private float _timeOffset;              /*施加的时间*/
    private BuffModifyType _modifyType;     /*修改type*/
    public TimeOffsetBuff() { }
    public TimeOffsetBuff(int id, float[] duration, int descId, int fxId, int flag, float[] timeOffset, BuffModifyType modifyType)
        : base(id, duration, descId, fxId, flag)
    {
        _values = timeOffset;
        _modifyType = modifyType;
    }

    public float[] Values
    {
        get { return _values; }
        set { _values = value; }
    }

    public BuffModifyType ChangeType
    {
        get { return _modifyType; }
        set { _modifyType = value; }
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] timeOffset, BuffModifyType modifyType)
    {
        Init(id, duration, descId, fxId, flag);
        _values = timeOffset;
        _modifyType = modifyType;
    }

    public override Buff DeepClone()
    {
        return new TimeOffsetBuff(Id, Duration, DescId, FxId, Flag, _values, _modifyType);
    }

    public override void DeepClone(Buff buff)
    {
        TimeOffsetBuff source = buff as TimeOffsetBuff;
        source.Init(Id, Duration, DescId, FxId, Flag, _values, _modifyType);
    }

    protected override void OnInit()
    {
        //TimeOffsetType为ResetToInit的时候，加的时间是根据现有剩余值作为参考，没必要算原始加的多少，也就不用初始加的时间
        if (ChangeType == BuffModifyType.ResetToInit) { return; }
        // A level past the table falls back to the last entry; example: values {5, 10} at level 3
        // use 10.
        int level = Level;
        if (level > _values.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("TimeOffsetBuff {0}, No value for level {1}", Id, Level));
            }

            level = _values.Length;
        }

        _timeOffset = _values[level - 1];
    }

    protected override void OnEnable()
    {

        //角色状态为：灵魂禁锢
        bool isdebar = this._target.Actor.SpecialState.IsDebar;
        if (isdebar)
        {
            if (Global.LOG)
            {
                Debug.Log(string.Format("{0}被灵魂禁锢 无法触发buff:{1}", TargetCharName, Id));
            }
            return;
        }

        // Looked up by BaseType, which FadeToBlackBuff reports as BuffType.FadeToBlackBuff.
        Buff buff = this._target.GetBuff(BuffType.FadeToBlackBuff);
        if (buff != null)
        {
            float oldLeftTime = buff.LeftTime;
            if (ChangeType == BuffModifyType.Add)
            {
                // Example: 8 s left with an offset of 5 calls ResetLeftTime(13).
                buff.ResetLeftTime(_timeOffset + oldLeftTime);
                if (Global.LOG)
                {
                    Debug.Log(string.Format("{0}增加存活时间（原始:{1},增加{2}s,当前:{3}s) time:{4}", TargetCharName, oldLeftTime, _timeOffset, buff.LeftTime, Singleton<TimeManager>.Instance.SystemTimeInt));
                }
            }
            else if (ChangeType == BuffModifyType.Reset)
            {
                // Example: 8 s left with an offset of 5 calls ResetLeftTime(5), even though that
                // is shorter.
                buff.ResetLeftTime(_timeOffset);
                if (Global.LOG)
                {
                    Debug.Log(string.Format("{0}重置存活时间（原始:{1},当前:{2}s) time:{3}", TargetCharName, oldLeftTime, buff.LeftTime, Singleton<TimeManager>.Instance.SystemTimeInt));
                }
            }
            else if (ChangeType == BuffModifyType.ResetToInit)
            {
                // _timeOffset is not used in this case, which is why OnInit skips computing it.
                buff.ResetLeftTime(buff.LeftTime);//剩余时间作为参考，无改变
                if (Global.LOG)
                {
                    Debug.Log(string.Format("{0}重置存活时间（原始:{1},当前:{2}s) time:{3}", TargetCharName, oldLeftTime, buff.LeftTime, Singleton<TimeManager>.Instance.SystemTimeInt));
                }
            }
        }
    }

    protected override void OnDisable()
    {

    }

    public override bool IsOverlapped
    {
        get { return true; }
    }
}
