// ReSharper disable InconsistentNaming
// ReSharper disable IdentifierTypo
// ReSharper disable RedundantDefaultFieldInitializer
public class SoulPieceInfo
{
    public int id = 0;
    public int count = 0;
    public bool autoUnlock = false;
    public bool autoClosePanel = false;

    /// <summary>
    /// Carries a soul piece item id and count, plus two flags: whether the notice checks for auto
    /// unlock, and whether the showing panel closes itself.
    /// </summary>
    public SoulPieceInfo(int id, int count, bool autoUnlock ,bool autoClosePanel)
    {
        this.id = id;
        this.count = count;
        this.autoUnlock = autoUnlock;
        this.autoClosePanel = autoClosePanel;
    }
}
