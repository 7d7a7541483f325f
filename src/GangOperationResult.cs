/// <summary>
/// Success, NoLimit and PlayerNotExist are fixed at 0 to 2; the rest number implicitly from
/// MemberCountExceeded = 3 to ViceCaptainJoinTimeNotEnough = 25, so adding a member mid-list
/// renumbers everything after it.
/// </summary>
public enum GangOperationResult : int
{
    Success = 0,
    NoLimit = 1,
    PlayerNotExist = 2,
    MemberCountExceeded,
    AlreadyHasGang,
    InvalidGangName,
    SoulNotEnough,
    WorshipRepeated,
    HighJob,
    SupportInCD,
    CharacterNotExist,
    AlreadySupport,
    PlayerLevelNotEnough,
    ApplyerCountExceeded,
    SystemError,
    InvalidParam,
    ActivityAreadyOpen,
    ActivityFinished,
    ActivityBusy,
    ActivityTimesExceeded,
    ActiveNotEnough,
    AlreadyApplyed,
    GangNotExist,
    ActivityChallengeCdNotEnough,
    WorshipTimesExceeded,
    ViceCaptainJoinTimeNotEnough,
}
