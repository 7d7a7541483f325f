/// <summary>
/// Three operations valued 0 to 2; Challenge shares StartButterfly's zero value.
/// </summary>
public enum ButterflyOperationType
{
    StartButterfly,
    EndButterfly,
    ClearCd,
    Challenge = StartButterfly,
}
