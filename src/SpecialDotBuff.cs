
/// <summary>
/// Periodic soul-press damage over time. Each tick at the configured interval deals base plus one
/// increment per extra stack, optionally scaled by the target's MaxHealth. That amount is
/// multiplied by FinalMitigationSoulPressHurtPct and passed to OnDOT with the SoulPressHurt type.
/// OnInit decrypts the level row into _curValue and adds a stack up to its cap, and OnDisable
/// clears the stacks. Unlike DOTBuff, it ignores caster attack, final damage modifiers and any
/// damage cap.
/// </summary>
public class SpecialDotBuff : Buff
{
    private int _overlayCount;
    private BuffValue[] _value;
    private ValueChangeType _valueType;
    private float _interval;
    /// <summary>
    /// Decrypted row cached by OnInit and used on every tick.
    /// </summary>
    private BuffValue _curValue;

    public SpecialDotBuff()
    {
    }

    public SpecialDotBuff(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        BuffValue[] value,
        ValueChangeType valueType,
        float interval)
      : base(id, duration, descId, fxId, flag)
    {
      this._value = value;
      this._valueType = valueType;
      this._interval = interval;
      // UpdateInterval follows _interval only when it is set here or in Init.
      this.UpdateInterval = this._interval;
    }

    public float Interval
    {
      get => this._interval;
      set => this._interval = value;
    }

    public BuffValue[] Value
    {
      get => this._value;
      set => this._value = value;
    }

    public override bool CanBeImmune => false;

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
        BuffValue[] value,
        ValueChangeType valueType,
        float interval)
    {
      this.Init(id, duration, descId, fxId, flag);
      this._value = value;
      this._valueType = valueType;
      this._interval = interval;
      this.UpdateInterval = this._interval;
    }

    public override void Encrypt() => Buff.Encrypt(this._value);

    public override Buff DeepClone() => new SpecialDotBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._valueType, this._interval);

    public override void DeepClone(Buff buff)
    {
      SpecialDotBuff specialDotBuff = buff as SpecialDotBuff;
      specialDotBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._valueType, this._interval);
    }

    protected override void OnInit()
    {
      int index = this.Level;
      // Levels beyond the table reuse the last row.
      if (index > this._value.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("DOTBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        index = this._value.Length;
      }
      this._curValue = Buff.Decrypt(this._value[index - 1]);
      // Stacks grow by one per call until maxOverlayCount.
      if (this._overlayCount >= this._curValue.maxOverlayCount)
        return;
      ++this._overlayCount;
    }

    protected override void OnTick(float delta)
    {
      ActorBasicState actor = this._target.Actor;
      float hp = actor.Health;
      // Ticks deal nothing once the target's health is zero.
      if ((double) hp == 0.0)
        return;
      // E.g. baseValue 0.02, increment 0.01 and 3 stacks in Relative mode with MaxHealth 5000 give
      // 0.04 * 5000 = 200 before the hurt multiplier.
      float nHurt = this._curValue.baseValue + this._curValue.increment * (float) (this._overlayCount - 1);
      if (this._valueType == ValueChangeType.Relative)
        nHurt *= actor.MaxHealth;
      BuffManager instance = Singleton<BuffManager>.Instance;
      // CurBuffId names this buff only for the duration of the OnDOT call.
      instance.CurBuffId = this.Id;
      float num = nHurt * actor.FinalMitigationSoulPressHurtPct;
      actor.OnDOT(this._caster, num, false, ActorBasicState.HpChangeMiscType.SoulPressHurt);
      instance.CurBuffId = 0;
    }

    protected override void OnDisable() => this._overlayCount = 0;

    public override string GetDesc(int level) => "灵压buff";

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
}
