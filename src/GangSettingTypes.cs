/// <summary>
/// Rows of the GangSetting table; the gang's settings are all on row 1, the row
/// ConfigManager.GangSetting reads.
/// </summary>
public enum GangSettingTypes
{
    Main = 1,
}
