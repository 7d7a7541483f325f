/// <summary>
/// Five close results valued 0 to 4, with CloseServer at zero.
/// </summary>
public enum CloseGameServerResult
{
    CloseServer,
    AccountConflicting,
    BannedAccount,
    RestartClient,
    AntiFCMPunish,
}
