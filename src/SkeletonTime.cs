/// <summary>
/// Two floats copied together by value.
/// </summary>
public struct SkeletonTime
{
    //骨骼的时间
    public float time;
    //骨骼的出现几率
    public float timeSuddenPct;
}
