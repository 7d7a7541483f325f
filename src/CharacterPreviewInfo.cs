/// <summary>
/// Preview data: a character id, its stage and an array of skill ids.
/// </summary>
public struct CharacterPreviewInfo
{
    public int charId;
    public int stage;
    public int[] skillId;
}
