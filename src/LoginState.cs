/// <summary>
/// Values are implicit, so the blank-line groupings do not affect the numbers; inserting a member
/// shifts all later states.
/// </summary>
public enum LoginState
{    
    None,
    PlatformLogining,
    PlatformSDKLoginSuccess,
    PlatformLoginSuccess,
    Disconnect,
    Logout,

    Connecting,
    Connected,

    Logining,
    LoginSuccessNoPlayer,
    CreatingPlayer,
    LoginSuccess,

    GameStart,

    // Other names the auto login uses for the platform steps.
    PlatformLogin = PlatformLoginSuccess,
    PlatformGameStart = GameStart,
}
