/*
 * Periodic health change, damage or healing, applied to the target on each tick at the configured
 * interval. OnInit decrypts the level row into _curDelta and _curMaxDelta. OnTick turns them into
 * a health delta: either a flat amount, or a fraction of MaxHealth clamped to plus or minus the
 * max. It then boosts positive deltas by the actor's HpRecoverEnhancement and passes the result to
 * ModifyHealth. Encrypt stores both fields of each row as ObscuredFloat bits, and Decrypt reads
 * them back.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class HpBuff : Buff
{
    /// <summary>
    /// Per-level rows; after Encrypt both fields hold obscured bits.
    /// </summary>
    private HpBuff.Values[] _value;
    private ValueChangeType _hpType;
    private float _interval;
    private float _curDelta;
    /// <summary>
    /// Bound used only in relative mode; absolute deltas are not clamped.
    /// </summary>
    private float _curMaxDelta;

    public HpBuff()
    {
    }

    public HpBuff(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        HpBuff.Values[] value,
        ValueChangeType hpType,
        float interval)
      : base(id, duration, descId, fxId, flag)
    {
      this._value = value;
      this._hpType = hpType;
      this._interval = interval;
      // UpdateInterval mirrors the interval only when it is set here or in Init.
      this.UpdateInterval = this._interval;
    }

    public float Interval
    {
      get => this._interval;
      set => this._interval = value;
    }

    public HpBuff.Values[] Value
    {
      get => this._value;
      set => this._value = value;
    }

    public ValueChangeType HpType
    {
      get => this._hpType;
      set => this._hpType = value;
    }

    public void Init(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        HpBuff.Values[] value,
        ValueChangeType hpType,
        float interval)
    {
      this.Init(id, duration, descId, fxId, flag);
      this._value = value;
      this._hpType = hpType;
      this._interval = interval;
      this.UpdateInterval = this._interval;
    }

    public override void Encrypt() => this.Encrypt(this._value);

    public override Buff DeepClone() => new HpBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._hpType, this._interval);

    public override void DeepClone(Buff buff)
    {
      HpBuff hpBuff = buff as HpBuff;
      hpBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._hpType, this._interval);
    }

    protected override void OnInit()
    {
      int index = this.Level;
      if (index > this._value.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("HpBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        index = this._value.Length;
      }
      // Decrypted once here, so each tick works on plain values.
      HpBuff.Values values = this.Decrypt(this._value[index - 1]);
      this._curDelta = values.value;
      this._curMaxDelta = values.maxValue;
    }

    protected override void OnTick(float delta)
    {
      ActorBasicState actor = this._target.Actor;
      // Relative example: MaxHealth 1000, delta -0.05 and max 30 give -50, clamped to -30.
      float nHurt = this._hpType == ValueChangeType.Absolute ? this._curDelta : UnityEngine.Mathf.Clamp(actor.MaxHealth * this._curDelta, -this._curMaxDelta, this._curMaxDelta);
      // Only healing is scaled, e.g. 20 with HpRecoverEnhancement 0.5 becomes 30; damage passes
      // through unchanged.
      if ((double) nHurt > 0.0)
        nHurt *= actor.HpRecoverEnhancement + 1f;
      actor.ModifyHealth(nHurt, false);
    }

    public override string GetDesc(int level)
    {
      if (level > this._value.Length)
        level = this._value.Length;
      HpBuff.Values values = this.Decrypt(this._value[level - 1]);
      float duration = this.GetDuration(level);
      // Only the magnitude of value and the duration go into the localized text.
      return string.Format(LanUtil.GetLanStr(this.DescId), (object) UnityEngine.Mathf.Abs(values.value), (object) duration);
    }

    /// <summary>
    /// Each row is written back because Values is a struct copied out of the array.
    /// </summary>
    public void Encrypt(HpBuff.Values[] values)
    {
      int length = values.Length;
      for (int index = 0; index < length; ++index)
      {
        HpBuff.Values values1 = values[index];
        values1.value = BitConverter.ToSingle(BitConverter.GetBytes(ObscuredFloat.Encrypt(values1.value)), 0);
        values1.maxValue = BitConverter.ToSingle(BitConverter.GetBytes(ObscuredFloat.Encrypt(values1.maxValue)), 0);
        values[index] = values1;
      }
    }

    public HpBuff.Values Decrypt(HpBuff.Values value)
    {
      // The obscured form is stored bit for bit in the float fields, so its bits are read back as an int before decrypting.
      value.value = ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.value), 0));
      value.maxValue = ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.maxValue), 0));
      return value;
    }

    public struct Values
    {
      public float value;
      public float maxValue;

      public Values(float value, float maxValue)
      {
        this.value = value;
        this.maxValue = maxValue;
      }
    }
}
