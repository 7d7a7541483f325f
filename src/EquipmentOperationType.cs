/// <summary>
/// Equipment operations; LevelUp, value zero, is the only member.
/// </summary>
public enum EquipmentOperationType
{
    LevelUp
}
