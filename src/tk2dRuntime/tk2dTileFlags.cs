/// <summary>
/// Tile flip and rotate bits, plus an interface for forcing sprite-collection rebuilds.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
    None = 0,
    /// <summary>
    /// The flags use bits 24 to 26 only.
    /// </summary>
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}

namespace tk2dRuntime
{
    public interface ISpriteCollectionForceBuild
    {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}
