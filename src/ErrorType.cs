/// <summary>
/// The failed operation sent with an error event; the butterfly ones are the
/// ButterflyOperationType values the butterfly panel reads back.
/// </summary>
public enum ErrorType
{
    Butterfly_Start = (int)ButterflyOperationType.StartButterfly,
    Butterfly_ResetTime = (int)ButterflyOperationType.ClearCd,
}
