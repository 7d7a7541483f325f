/// <summary>
/// Three statuses 0 to 2; the seven other members are aliases, five of them for NotFinish.
/// </summary>
public enum CondtionRewardMissionStatus
{
    NotFinish = 0,
    Finished,
    Rewarded,
    Completion = Finished,
    UnCompletion = NotFinish,
    Rewareded = Rewarded,
    Inactive = NotFinish,
    NOTFINISH = NotFinish,
    UnFinished = NotFinish,
    Unfinish = NotFinish,
}
