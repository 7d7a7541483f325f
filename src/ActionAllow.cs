/// <summary>
/// Masks of PlayerActionType bits for the character preview: the shown character may only cast
/// the skills it demonstrates; All covers every bit, so forbidding it stops the actor.
/// </summary>
public enum ActionAllow
{
    ShowCharacter = (int)PlayerActionType.Skill,
    All = ~0,
}
