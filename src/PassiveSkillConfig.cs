/// <summary>
/// Serializable pair of a passive skill id and its level.
/// </summary>
[System.Serializable]
public struct PassiveSkillConfig
{
    public int id;
    public int level;
    
    public PassiveSkillConfig(int id, int level)
    {
        this.id = id;
        this.level = level;
    }
}
