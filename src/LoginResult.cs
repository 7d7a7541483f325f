/// <summary>
/// Explicit codes 0 to 9; PlatformLoginFailed is 0, so a zero default reads as a failure.
/// </summary>
public enum LoginResult
{
    PlatformLoginFailed = 0,
    PlatformLoginSuccess = 1,
    GameServerLoginSuccess = 2,
    ServerNotOpen = 3,
    AccountOrPasswordInvalid = 4,
    BannedIp = 5,
    BannedAccount = 6,
    NeedNewVersion = 7,
    ExceedMaxPlayerCount = 8,
    OtherPartLogin = 9,
}
