
/// <summary>
/// Buff with no stack count that adds one per-level amount to one or more of the target's
/// hurt-percentage modifiers, chosen by bit flags in _type. OnInit decrypts the level's float.
/// OnEnable adds it to each flagged modifier and records it in _addMitigationHurt, and
/// ResetAttribute subtracts that recorded amount from the same flagged modifiers. OnReset and
/// OnDisable both go through ResetAttribute, so additions and removals stay balanced.
/// </summary>
public class FinalMitigationHurtPctBuff : Buff
{
    private float _addMitigationHurt;
    private float _curMitigationHurt;
    /// <summary>
    /// Bit mask matching BuffAttrType: 1 for attack, 2 for DoT, 4 for soul-press hurt; e.g. 3
    /// affects both attack and DoT.
    /// </summary>
    private int _type;
    /// <summary>
    /// One encrypted float per level, indexed by Level starting at 1.
    /// </summary>
    private float[] _values;

    public FinalMitigationHurtPctBuff()
    {
    }

    public FinalMitigationHurtPctBuff(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        float[] values,
        int type)
      : base(id, duration, descId, fxId, flag)
    {
      this._values = values;
      this._type = type;
    }

    public int BuffType
    {
      get => this._type;
      set => this._type = value;
    }

    public float[] Values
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
        float[] value,
        int type)
    {
      this.Init(id, duration, descId, fxId, flag);
      this._values = value;
      this._type = type;
    }

    public override Buff DeepClone()
    {
      return new FinalMitigationHurtPctBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this.Values, this.BuffType);
    }

    public override void DeepClone(Buff buff)
    {
      FinalMitigationHurtPctBuff mitigationHurtPctBuff = buff as FinalMitigationHurtPctBuff;
      mitigationHurtPctBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values, this._type);
    }

    protected override void OnInit()
    {
      int level = this.Level;
      // Levels beyond the table reuse the last value.
      if (level > this._values.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("FinalMitigationHurtPctBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        level = this._values.Length;
      }
      this._curMitigationHurt = Buff.Decrypt(this._values[level - 1]);
    }

    public override void Encrypt() => Buff.Encrypt(this._values);

    protected override void OnReset()
    {
      this.ResetAttribute();
      this.OnEnable();
    }

    protected override void OnEnable()
    {
      var actor = this._target.Actor;
      // Each bit is checked on its own, so a mask of 7 adds the same amount to all three
      // modifiers.
      if ((this._type & 1) != 0)
        actor.AddFinalMitigationAttackHurtPct += this._curMitigationHurt;
      if ((this._type & 2) != 0)
        actor.AddFinalMitigationDotHurtPct += this._curMitigationHurt;
      if ((this._type & 4) != 0)
        actor.AddFinalMitigationSoulPressHurtPct += this._curMitigationHurt;
      // The amount is recorded once, not per flag; ResetAttribute subtracts it from each flagged
      // modifier, which depends on _type being the same as when it was added.
      this._addMitigationHurt = this._curMitigationHurt;
    }

    protected override void OnDisable() => this.ResetAttribute();

    private void ResetAttribute()
    {
      var actor = this._target.Actor;
      if ((this._type & 1) != 0)
        actor.AddFinalMitigationAttackHurtPct -= this._addMitigationHurt;
      if ((this._type & 2) != 0)
        actor.AddFinalMitigationDotHurtPct -= this._addMitigationHurt;
      if ((this._type & 4) != 0)
        actor.AddFinalMitigationSoulPressHurtPct -= this._addMitigationHurt;
      this._addMitigationHurt = 0.0f;
    }

    public override string GetDesc(int level)
    {
      if (level > this._values.Length)
        level = this._values.Length;
      // Only the magnitude and the duration are formatted into the localized text.
      float num = UnityEngine.Mathf.Abs(Buff.Decrypt(this._values[level - 1]));
      float duration = this.GetDuration(level);
      return string.Format(LanUtil.GetLanStr(this.DescId), (object) num, (object) duration);
    }

    public enum BuffAttrType
    {
      Attack = 1,
      Dot = 2,
      SoulPress = 4,
    }
}
