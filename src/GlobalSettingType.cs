/// <summary>
/// Rows of the GlobalSetting table; every setting, the warehouse's unlock level among them, is on
/// the single row 1 that the other readers take.
/// </summary>
public enum GlobalSettingType
{
    WareHouse = 1,
}
