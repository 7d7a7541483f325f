/// <summary>
/// Error ids; its one member is set explicitly to 10241.
/// </summary>
public enum ErrorId
{
    PLAYER_OFFLINE_OR_NOT_EXIST = 10241
}
