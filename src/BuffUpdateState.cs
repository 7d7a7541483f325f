/// <summary>
/// Holds a buff, its update type, and its previous level and enhance.
/// </summary>
public struct BuffUpdateState
{
    public BuffInfo buff;
    public GlobalBuffUpdateType updateType;

    public int oldLevel;
    public int oldEnhance;
}
