/// <summary>
/// Result of a reported activity-instance challenge (ResActivityInstanceChallengeEndMessage.state).
/// </summary>
public enum ReportState
{
    Success = 0,
}
