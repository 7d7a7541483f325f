
/// <summary>
/// Stackable buff that raises the target actor's AdditionalFinalMitigationPct. OnInit decrypts the
/// level row, adds a stack up to maxOverlayCount and computes _curMitigation as base plus one
/// increment per extra stack. OnEnable adds that amount and records it in _addedMitigation. OnReset
/// subtracts the recorded amount before re-applying, and OnDisable subtracts it and clears the
/// stack count.
/// </summary>
public class FinalMitigationPctBuff : Buff
{
    private BuffValue[] _values;
    private int _overlayCount;
    private float _curMitigation;
    /// <summary>
    /// Amount currently added to the actor, kept separately so removal undoes exactly what OnEnable
    /// added.
    /// </summary>
    private float _addedMitigation;

    public FinalMitigationPctBuff()
    {
    }

    public FinalMitigationPctBuff(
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

    public override void Encrypt() => Buff.Encrypt(this._values);

    public override Buff DeepClone() => new FinalMitigationPctBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values);

    public override void DeepClone(Buff buff)
    {
      FinalMitigationPctBuff mitigationPctBuff = buff as FinalMitigationPctBuff;
      mitigationPctBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag, this._values);
    }

    protected override void OnInit()
    {
      int index = this.Level;
      // Levels beyond the table reuse the last row.
      if (index > this._values.Length)
      {
        if (Global.DEBUG)
          UnityEngine.Debug.LogWarning((object) string.Format("FinalMitigationPctBuff {0}, No value for level {1}", (object) this.Id, (object) this.Level));
        index = this._values.Length;
      }
      BuffValue buffValue = Buff.Decrypt(this._values[index - 1]);
      // The base OverlayCount is not consulted here; each call adds one stack until the cap.
      if (this._overlayCount < buffValue.maxOverlayCount)
        ++this._overlayCount;
      // E.g. baseValue 0.1, increment 0.05 and maxOverlayCount 3: successive calls give 0.1, 0.15,
      // 0.2, then stay at 0.2.
      this._curMitigation = buffValue.baseValue + buffValue.increment * (float) (this._overlayCount - 1);
    }

    protected override void OnReset()
    {
      ActorBasicState actor = this._target.Actor;
      actor.AdditionalFinalMitigationPct -= this._addedMitigation;
      // Cleared before OnEnable so the reset never subtracts the same amount twice.
      this._addedMitigation = 0.0f;
      this.OnEnable();
    }

    protected override void OnEnable()
    {
      ActorBasicState actor = this._target.Actor;
      actor.AdditionalFinalMitigationPct += this._curMitigation;
      this._addedMitigation = this._curMitigation;
    }

    protected override void OnDisable()
    {
      ActorBasicState actor = this._target.Actor;
      actor.AdditionalFinalMitigationPct -= this._addedMitigation;
      this._addedMitigation = 0.0f;
      // The stack count restarts, so the next application begins again at one stack.
      this._overlayCount = 0;
    }

    public override string GetDesc(int level)
    {
      if (level > this._values.Length)
        level = this._values.Length;
      BuffValue buffValue = Buff.Decrypt(this._values[level - 1]);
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
