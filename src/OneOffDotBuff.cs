
/// <summary>
/// Deals a single soul-press damage hit when enabled, sized by a per-level base plus a per-stack
/// increment and optionally scaled by the target's MaxHealth. The amount is multiplied by the
/// actor's FinalMitigationSoulPressHurtPct and sent through OnDOT with the SoulPressHurt type. The
/// class defines no OnInit or tick logic, so all of its effect happens in OnEnable.
/// </summary>
public class OneOffDotBuff : Buff
{
    private int _overlayCount;
    private BuffValue[] _value;
    private ValueChangeType _valueType;

    public OneOffDotBuff()
    {
    }

    public OneOffDotBuff(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        BuffValue[] value,
        ValueChangeType valueType)
      : base(id, duration, descId, fxId, flag)
    {
      this._value = value;
      this._valueType = valueType;
    }

    public BuffValue[] Value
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
        BuffValue[] value,
        ValueChangeType valueType)
    {
      this.Init(id, duration, descId, fxId, flag);
      this._value = value;
      this._valueType = valueType;
    }

    public override void Encrypt() => Buff.Encrypt(this._value);

    public override Buff DeepClone() => new OneOffDotBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._valueType);

    public override void DeepClone(Buff buff)
    {
      OneOffDotBuff oneOffDotBuff = buff as OneOffDotBuff;
      oneOffDotBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._value, this._valueType);
    }

    protected override void OnEnable()
    {
      // An out-of-range level is not clamped here; it skips the hit and only logs in debug builds.
      if (this.Level <= this._value.Length)
      {
        ActorBasicState actor = this._target.Actor;
        float hp = actor.Health;
        // A target already at zero health takes no hit.
        if ((double) hp == 0.0)
          return;
        BuffValue buffValue = Buff.Decrypt(this._value[this.Level - 1]);
        // E.g. baseValue 50, increment 10 and an _overlayCount of 3 give 50 + 10 * 2 = 70;
        // Relative mode then treats the amount as a fraction of MaxHealth.
        float nHurt = buffValue.baseValue + buffValue.increment * (float) (this._overlayCount - 1);
        if (this._valueType == ValueChangeType.Relative)
          nHurt *= actor.MaxHealth;
        BuffManager instance = Singleton<BuffManager>.Instance;
        // CurBuffId carries this buff's Id only while OnDOT runs.
        instance.CurBuffId = this.Id;
        float num = nHurt * actor.FinalMitigationSoulPressHurtPct;
        actor.OnDOT(this._caster, num, false, ActorBasicState.HpChangeMiscType.SoulPressHurt);
        instance.CurBuffId = 0;
      } else
      {
        if (!Global.DEBUG)
          return;
        UnityEngine.Debug.LogWarning((object) string.Format("AttributeChangeBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
      }
    }

    protected override void OnDisable() => this._overlayCount = 0;

    public override bool CanBeImmune => false;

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
