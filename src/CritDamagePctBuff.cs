
/// <summary>
/// Stackable buff that raises the target's CritDamagePct by a per-level base plus a per-stack
/// increment. OnInit resolves the level row and stack count and stores the amount in _curDamage.
/// OnEnable adds it and remembers it in _addedDamage, which OnReset and OnDisable subtract before
/// re-applying or clearing. Rows are read directly, without a Decrypt call.
/// </summary>
public class CritDamagePctBuff : Buff
{
    /// <summary>
    /// Per-level rows, indexed by Level starting at 1.
    /// </summary>
    private BuffValue[] _values;
    private int _overlayCount;
    private float _curDamage;
    /// <summary>
    /// What was actually added to CritDamagePct; subtracting this rather than _curDamage keeps
    /// removal exact after restacking.
    /// </summary>
    private float _addedDamage;

    public CritDamagePctBuff()
    {
    }

    public CritDamagePctBuff(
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

    public override Buff DeepClone() => new CritDamagePctBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values);

    public override void DeepClone(Buff buff)
    {
      CritDamagePctBuff critDamagePctBuff = buff as CritDamagePctBuff;
      critDamagePctBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values);
    }

    protected override void OnInit()
    {
      int index = this.Level;
      // Levels beyond the table reuse the last row.
      if (index > this._values.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("CritDamagePctBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        index = this._values.Length;
      }
      BuffValue buffValue = this._values[index - 1];
      // A preset base stack count is adopted once and cleared; otherwise one stack is added per
      // call, and the result is then capped.
      if (base.OverlayCount > 0)
      {
        this._overlayCount = base.OverlayCount;
        base.OverlayCount = 0;
      }
      else
        ++this._overlayCount;
      if (this._overlayCount > buffValue.maxOverlayCount)
        this._overlayCount = buffValue.maxOverlayCount;
      // E.g. baseValue 0.2, increment 0.1 and 4 stacks with maxOverlayCount 3 cap to 3 stacks and
      // give 0.2 + 0.1 * 2 = 0.4.
      this._curDamage = buffValue.baseValue + buffValue.increment * (float) (this._overlayCount - 1);
    }

    protected override void OnReset()
    {
      // The old contribution is removed before OnEnable applies the recalculated one.
      this._target.CritDamagePct -= this._addedDamage;
      this._addedDamage = 0.0f;
      this.OnEnable();
    }

    protected override void OnEnable()
    {
      this._target.CritDamagePct += this._curDamage;
      this._addedDamage = this._curDamage;
    }

    protected override void OnDisable()
    {
      this._target.CritDamagePct -= this._addedDamage;
      // Resetting stacks means a later application starts again at one stack.
      this._overlayCount = 0;
      this._addedDamage = 0.0f;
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
