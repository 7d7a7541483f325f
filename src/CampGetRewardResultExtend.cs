/// <summary>
/// Mirrors CampGetRewardResult member for member, with the same values 0 to 2.
/// </summary>
public enum CampGetRewardResultExtend
{
    Success,
    InvalidCamp,
    NotMeetRewardCondition
}
