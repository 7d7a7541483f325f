/// <summary>
/// Starts at 1 and counts up implicitly, so VerifyGangName is 17; inserting a member shifts every
/// later value.
/// </summary>
public enum GangOperation : int
{
    DealApplyList = 1,
    AgreeApply,
    RefuseApply,
    ApplyJoin,
    ChangeNotice,
    CreateGang,
    ExistGang,
    RemoveMember,
    Worship,
    ChangeFlag,
    JoinSetting,
    StartSupport,
    FinishSupport,
    CaptainSetting,
    OpenActivity,
    EnterActivity,
    VerifyGangName,
}
