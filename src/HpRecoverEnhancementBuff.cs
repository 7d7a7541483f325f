
/// <summary>
/// Stackable buff that raises the target actor's HpRecoverEnhancement, the factor HpBuff applies to
/// positive health changes. OnInit adds a stack up to the level row's cap and computes
/// _curHpRecover. OnEnable adds it and records it in _addedHpRecover. OnReset swaps the old
/// recorded amount for the current one, and OnDisable removes it and clears the stacks. Rows are
/// read directly, with no Decrypt step.
/// </summary>
public class HpRecoverEnhancementBuff : Buff
{
    private BuffValue[] _values;
    private int _overlayCount;
    private float _curHpRecover;
    /// <summary>
    /// Exact amount added to the actor, subtracted again on reset and on disable.
    /// </summary>
    private float _addedHpRecover;

    public HpRecoverEnhancementBuff()
    {
    }

    public HpRecoverEnhancementBuff(
        int id,
        float[] duration,
        int descId,
        int fxId,
        int flag,
        BuffValue[] values)
      : base(id, duration, descId, fxId, flag)
    {
      this._values = values;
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
        BuffValue[] values)
    {
      this.Init(id, duration, descId, fxId, flag);
      this._values = values;
    }

    public override Buff DeepClone() => new HpRecoverEnhancementBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values);

    public override void DeepClone(Buff buff)
    {
      HpRecoverEnhancementBuff recoverEnhancementBuff = buff as HpRecoverEnhancementBuff;
      recoverEnhancementBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values);
    }

    protected override void OnInit()
    {
      int index = this.Level;
      // Levels beyond the table reuse the last row.
      if (index > this._values.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("HpRecoverEnhancementBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        index = this._values.Length;
      }
      BuffValue buffValue = this._values[index - 1];
      // Each call adds one stack until maxOverlayCount, after which the value stops growing.
      if (this._overlayCount < buffValue.maxOverlayCount)
        ++this._overlayCount;
      // E.g. baseValue 0.2, increment 0.1 and 3 stacks give 0.4, so HpBuff healing is multiplied
      // by 1.4.
      this._curHpRecover = buffValue.baseValue + buffValue.increment * (float) (this._overlayCount - 1);
    }

    protected override void OnReset()
    {
      ActorBasicState actor = this._target.Actor;
      actor.HpRecoverEnhancement -= this._addedHpRecover;
      // Zeroed before OnEnable so the old amount is never removed twice.
      this._addedHpRecover = 0.0f;
      this.OnEnable();
    }

    protected override void OnEnable()
    {
      ActorBasicState actor = this._target.Actor;
      actor.HpRecoverEnhancement += this._curHpRecover;
      this._addedHpRecover = this._curHpRecover;
    }

    protected override void OnDisable()
    {
      ActorBasicState actor = this._target.Actor;
      actor.HpRecoverEnhancement -= this._addedHpRecover;
      this._addedHpRecover = 0.0f;
      // Stacking restarts for the next application.
      this._overlayCount = 0;
    }

    public override string GetDesc(int level)
    {
      if (level > this._values.Length)
        level = this._values.Length;
      BuffValue buffValue = this._values[level - 1];
      float duration = this.GetDuration(level);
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
}
