/// <summary>
/// Two-state switch; Disable is 0, so a default-initialized value reads as disabled.
/// </summary>
public enum FeatureState
{
    Disable = 0,
    Enable,
}
