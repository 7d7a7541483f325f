/// <summary>
/// Armor materials numbered 1 to 4, so zero matches no named member.
/// </summary>
public enum ArmorMaterial
{
    Flesh = 1,
    Steel = 2,
    Wood = 3,
    Rock = 4
}
