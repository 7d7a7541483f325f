
/// <summary>
/// Buff with no effect of its own: OnEnable and OnDisable do nothing, it reports itself as
/// overlapping, and cloning copies only the base identifiers, duration and flag.
/// </summary>
public class UnUseBuff : Buff
{
    public UnUseBuff()
    {
    }

    public UnUseBuff(int id, float[] duration, int descId, int fxId, int flag)
      : base(id, duration, descId, fxId, flag)
    {
    }

    public override Buff DeepClone() => new UnUseBuff(this.Id, this.Duration, this.DescId, this.FxId, this.Flag);

    public override void DeepClone(Buff buff)
    {
      UnUseBuff unUseBuff = buff as UnUseBuff;
      unUseBuff.Init(this.Id, this.Duration, this.DescId, this.FxId, this.Flag);
    }

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    public override string GetDesc(int level) => "灵压buff";

    public override bool IsOverlapped => true;
}
