
/// <summary>
/// Stackable buff that adds a flat or base-scaled amount to a target's attack or defence. OnInit
/// picks the value row for the buff's level, updates the stack count and computes _curChangeValue.
/// OnEnable adds that amount to the target's additional attack or defence and records it in
/// _changedValue, which ResetAttribute and OnDisable later subtract. OnReset removes the recorded
/// amount before re-adding the current one, so restacking never leaves an old bonus behind. Rows
/// are passed through Buff.Decrypt before their values are used.
/// </summary>
public class AttributeChangeBuffEx : Buff
{
    /// <summary>
    /// One row per buff level; Level 1 maps to index 0.
    /// </summary>
    private BuffValue[] _values;
    /// <summary>
    /// Current stack count, capped at the level row's maxOverlayCount and cleared by OnDisable.
    /// </summary>
    private int _overlayCount;
    /// <summary>
    /// Amount computed by the latest OnInit; it only reaches the target when OnEnable runs.
    /// </summary>
    private float _curChangeValue;
    /// <summary>
    /// Amount actually added to the target, so removal subtracts exactly what was added even if
    /// _curChangeValue has since changed.
    /// </summary>
    private float _changedValue;
    private AttributeChangeBuffEx.Type _attributeType;
    private ValueChangeType _changeType;

    public AttributeChangeBuffEx()
    {
    }

    public AttributeChangeBuffEx(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        BuffValue[] values,
        AttributeChangeBuffEx.Type attributeType,
        ValueChangeType changeType)
      : base(id, duration, descId, fxId, flag)
    {
      this._values = values;
      this._attributeType = attributeType;
      this._changeType = changeType;
    }

    public ValueChangeType ChangeType
    {
      get => this._changeType;
      set => this._changeType = value;
    }

    public AttributeChangeBuffEx.Type AttributeType
    {
      get => this._attributeType;
      set => this._attributeType = value;
    }

    public BuffValue[] Values
    {
      get => this._values;
      set => this._values = value;
    }

    public void Init(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        BuffValue[] values,
        AttributeChangeBuffEx.Type attributeType,
        ValueChangeType changeType)
    {
      this.Init(id, duration, descId, fxId, flag);
      this._values = values;
      this._attributeType = attributeType;
      this._changeType = changeType;
    }

    public override void Encrypt() => Buff.Encrypt(this._values);

    /// <summary>
    /// The clone receives the same values array reference, not a copy of its elements.
    /// </summary>
    public override Buff DeepClone() => new AttributeChangeBuffEx(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values, this._attributeType, this._changeType);

    public override void DeepClone(Buff buff)
    {
      AttributeChangeBuffEx changeBuffEx = buff as AttributeChangeBuffEx;
      changeBuffEx.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values, this._attributeType, this._changeType);
    }

    protected override void OnInit()
    {
      int index = this.Level;
      // Levels past the table fall back to the last row; e.g. Level 5 with 3 rows uses index 2.
      if (index > this._values.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("FinalDamagePctBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        index = this._values.Length;
      }
      BuffValue buffValue = Buff.Decrypt(this._values[index - 1]);
      // A positive base OverlayCount is taken as a preset stack count and then cleared so it
      // applies once; otherwise each OnInit call adds one stack before the cap.
      if (base.OverlayCount > 0)
      {
        this._overlayCount = base.OverlayCount;
        base.OverlayCount = 0;
      }
      else
        ++this._overlayCount;
      if (this._overlayCount > buffValue.maxOverlayCount)
        this._overlayCount = buffValue.maxOverlayCount;
      if (this._changeType == ValueChangeType.Absolute)
      {
        // Absolute: e.g. baseValue 10, increment 5 and 3 stacks give 10 + 5 * 2 = 20.
        this._curChangeValue = buffValue.baseValue + buffValue.increment * (float) (this._overlayCount - 1);
      }
      else
      {
        // Relative: the stacked factor scales the target's base stat, e.g. BaseAtk 200, baseValue
        // 0.1, increment 0.05 and 2 stacks give 200 * 0.15 = 30. An attribute type other than Def
        // or Atk leaves num at 0, so the change is 0.
        float num = 0.0f;
        if (this._attributeType == AttributeChangeBuffEx.Type.Def)
          num = this._target.Actor.BaseDefence;
        else if (this._attributeType == AttributeChangeBuffEx.Type.Atk)
          num = this._target.BaseAtk;
        this._curChangeValue = num * (buffValue.baseValue + buffValue.increment * (float) (this._overlayCount - 1));
      }
    }

    protected override void OnReset()
    {
      // Removing the old amount first keeps OnEnable from adding on top of it.
      this.ResetAttribute();
      this.OnEnable();
    }

    protected override void OnEnable()
    {
      if (this._attributeType == AttributeChangeBuffEx.Type.Def)
        this._target.Actor.AdditionalDefence += this._curChangeValue;
      else if (this._attributeType == AttributeChangeBuffEx.Type.Atk)
        this._target.AdditionalAtk += this._curChangeValue;
      this._changedValue = this._curChangeValue;
    }

    protected override void OnDisable()
    {
      this.ResetAttribute();
      // Stacks restart from zero, so the next OnInit begins again at one stack.
      this._overlayCount = 0;
    }

    private void ResetAttribute()
    {
      if (this._attributeType == AttributeChangeBuffEx.Type.Def)
        this._target.Actor.AdditionalDefence -= this._changedValue;
      else if (this._attributeType == AttributeChangeBuffEx.Type.Atk)
        this._target.AdditionalAtk -= this._changedValue;
      // Zeroing keeps a second ResetAttribute call from subtracting the amount twice.
      this._changedValue = 0.0f;
    }

    public override string GetDesc(int level)
    {
      if (level > this._values.Length)
        level = this._values.Length;
      BuffValue buffValue = Buff.Decrypt(this._values[level - 1]);
      float duration = this.GetDuration(level);
      // Magnitudes are formatted so negative rows read as positive numbers; the arguments are
      // base, increment, duration and max stacks.
      return string.Format(LanUtil.GetLanStr(this.DescId), (object) UnityEngine.Mathf.Abs(buffValue.baseValue), (object) UnityEngine.Mathf.Abs(buffValue.increment), (object) duration, (object) buffValue.maxOverlayCount);
    }

    public override bool IsOverlapped => true;

    public override int OverlayCount => this._overlayCount;

    public override int MaxOverlayCount
    {
      get
      {
        int index = this.Level;
        if (index > this._values.Length)
          index = this._values.Length;
        return this._values[index - 1].maxOverlayCount;
      }
    }

    public enum Type
    {
      Atk,
      Def,
    }
}
