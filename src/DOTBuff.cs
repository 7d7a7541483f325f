/*
 * Periodic damage over time whose per-tick damage combines a flat part and a part scaled by the
 * caster's attack, both growing with stacks. The constructor and Init set UpdateInterval to the
 * configured interval. OnInit decrypts the level row into _curValue and adds a stack up to the
 * cap. OnTick then computes damage, caps it, applies the caster's and target's final damage
 * modifiers and passes it to the target's OnDOT. The class's own Encrypt and Decrypt convert only
 * the two increment fields through ObscuredFloat; the other fields stay as they are.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DOTBuff : Buff
{
    private int _overlayCount;
    /// <summary>
    /// Per-level rows indexed by Level starting at 1; after Encrypt the increment fields hold
    /// ObscuredFloat bits.
    /// </summary>
    private DOTBuff.Values[] _value;
    private ValueChangeType _valueType;
    private float _interval;
    /// <summary>
    /// Decrypted row for the current level, cached by OnInit so OnTick does not decrypt on every
    /// tick.
    /// </summary>
    private DOTBuff.Values _curValue;

    public DOTBuff()
    {
    }

    public DOTBuff(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        DOTBuff.Values[] value,
        ValueChangeType valueType,
        float interval)
      : base(id, duration, descId, fxId, flag)
    {
      this._value = value;
      this._valueType = valueType;
      this._interval = interval;
      // UpdateInterval is kept in step with _interval here and in Init; the Interval setter
      // changes only _interval.
      this.UpdateInterval = this._interval;
    }

    public float Interval
    {
      get => this._interval;
      set => this._interval = value;
    }

    public DOTBuff.Values[] Value
    {
      get => this._value;
      set => this._value = value;
    }

    public ValueChangeType ValueType
    {
      get => this._valueType;
      set => this._valueType = value;
    }

    public void Init(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        DOTBuff.Values[] value,
        ValueChangeType valueType,
        float interval)
    {
      this.Init(id, duration, descId, fxId, flag);
      this._value = value;
      this._valueType = valueType;
      this._interval = interval;
      this.UpdateInterval = this._interval;
    }

    public override void Encrypt() => this.Encrypt(this._value);

    public override Buff DeepClone() => new DOTBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._valueType, this._interval);

    public override void DeepClone(Buff buff)
    {
      DOTBuff dotBuff = buff as DOTBuff;
      dotBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._valueType, this._interval);
    }

    protected override void OnInit()
    {
      int index = this.Level;
      if (index > this._value.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("DOTBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        index = this._value.Length;
      }
      this._curValue = this.Decrypt(this._value[index - 1]);
      // Stacks grow by one per call until maxOverlayCount; there is no preset stack count from the
      // base here.
      if (this._overlayCount >= this._curValue.maxOverlayCount)
        return;
      ++this._overlayCount;
    }

    protected override void OnTick(float delta)
    {
      ActorBasicState actor = this._target.Actor;
      float hp = actor.Health;
      // A target already at zero health takes no further damage from ticks.
      if ((double) hp == 0.0)
        return;
      // Zero-based stack index, so increments start to count from the second stack.
      int num1 = this._overlayCount - 1;
      // E.g. abs 10, absIncrement 2, relative 0.5, relativeIncrement 0.1, 2 stacks and caster Atk
      // 100 give 10 + 2 + 100 * 0.6 = 72.
      float num2 = this._curValue.abs + this._curValue.absIncrement * (float) num1 + this._caster.Atk * (this._curValue.relative + this._curValue.relativeIncrement * (float) num1);
      // Relative mode multiplies the whole sum by the target's MaxHealth before the cap.
      if (this._valueType == ValueChangeType.Relative)
        num2 *= actor.MaxHealth;
      // Capped at max, e.g. 72 with max 50 becomes 50.
      float num3 = UnityEngine.Mathf.Min(num2, this._curValue.max);
      float minDamageFactor = Singleton<BattleConfigManager>.Instance.minDamageFactor;
      // The modifier has minDamageFactor as its floor: 1 + 0.2 - 0.3 = 0.9 turns 50 into 45, while
      // a sum below the floor uses the floor instead.
      float num4 = num3 * UnityEngine.Mathf.Max(1f + this._caster.FinalDamagePct - actor.FinalMitigationPct, minDamageFactor);
      BuffManager instance = Singleton<BuffManager>.Instance;
      // CurBuffId holds this buff's Id only while OnDOT runs and is set back to 0 afterwards.
      instance.CurBuffId = this.Id;
      float num5 = num4 * actor.FinalMitigationDotHurtPct;
      actor.OnDOT(this._caster, num5, false, ActorBasicState.HpChangeMiscType.Default);
      instance.CurBuffId = 0;
    }

    protected override void OnDisable() => this._overlayCount = 0;

    public override string GetDesc(int level)
    {
      if (level > this._value.Length)
        level = this._value.Length;
      DOTBuff.Values values = this.Decrypt(this._value[level - 1]);
      float abs = UnityEngine.Mathf.Abs(values.abs);
      float relative = UnityEngine.Mathf.Abs(values.relative);
      float max = UnityEngine.Mathf.Abs(values.max);
      float absIncrement = UnityEngine.Mathf.Abs(values.absIncrement);
      float relativeIncrement = UnityEngine.Mathf.Abs(values.relativeIncrement);
      int maxOverlayCount = values.maxOverlayCount;
      float duration = this.GetDuration(level);
      return string.Format(LanUtil.GetLanStr(this.DescId), (object) abs, (object) relative, (object) max, (object) duration, (object) maxOverlayCount, (object) absIncrement, (object) relativeIncrement);
    }

    public override bool IsOverlapped => true;

    public override int OverlayCount => this._overlayCount;

    public override int MaxOverlayCount
    {
      get
      {
        int index = this.Level;
        if (index > this._value.Length)
          index = this._value.Length;
        return this._value[index - 1].maxOverlayCount;
      }
    }

    /// <summary>
    /// Each increment is converted to its obscured int form and those raw bits are stored in the
    /// float field; rows are structs, so each one is written back into the array.
    /// </summary>
    public void Encrypt(DOTBuff.Values[] values)
    {
      int length = values.Length;
      for (int index = 0; index < length; ++index)
      {
        DOTBuff.Values values1 = values[index];
        values1.absIncrement = BitConverter.ToSingle(BitConverter.GetBytes(ObscuredFloat.Encrypt(values1.absIncrement)), 0);
        values1.relativeIncrement = BitConverter.ToSingle(BitConverter.GetBytes(ObscuredFloat.Encrypt(values1.relativeIncrement)), 0);
        values[index] = values1;
      }
    }

    public DOTBuff.Values Decrypt(DOTBuff.Values value)
    {
      // The obscured form is stored bit for bit in a float field, so its bits are read back as an int before decrypting.
      value.absIncrement = ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.absIncrement), 0));
      value.relativeIncrement = ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.relativeIncrement), 0));
      return value;
    }

    public struct Values
    {
      public float abs;
      public float relative;
      public float max;
      public float absIncrement;
      public float relativeIncrement;
      public int maxOverlayCount;
    }
}
