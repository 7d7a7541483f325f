/// <summary>
/// Start is 0, Stop 1 and SmallStep 2; the default is Start.
/// </summary>
public enum MoveAction
{
    Start = 0,
    Stop,
    SmallStep,  //小步移动
}
