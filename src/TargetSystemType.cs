/// <summary>
/// TargetSystem.systemType values with no SystemType member, numbered past the last SystemType
/// (209). No system is unlocked under them, so MainSceneUIManager.OpenTargetSystem shows its
/// not-open tip for them.
/// </summary>
public static class TargetSystemType
{
    public const int SpecialPlay = 210;
    public const int additionalTask = 211;
}
