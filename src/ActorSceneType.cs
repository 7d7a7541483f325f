/// <summary>
/// Actor scene kinds: None at zero, or WorldBoss at one.
/// </summary>
public enum ActorSceneType
{
    None,
    WorldBoss
}
