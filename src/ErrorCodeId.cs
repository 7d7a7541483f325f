/// <summary>
/// Result of a guild red-bag operation (ResGiveGangBagMessage.Res).
/// </summary>
public enum ErrorCodeId
{
    Succeed = 0,
}
