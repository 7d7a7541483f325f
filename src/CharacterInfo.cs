/// <summary>
/// Names the kinds of change that a character's attribute-change event carries as OR-ed bits
/// (the int of MainPlayer.OnCharacterAttributeChangedEvent).
/// </summary>
public class CharacterInfo
{
    public enum Type
    {
        /// <summary>
        /// The same bit as Character.AttributeChangeType.LevelUp.
        /// </summary>
        Level = 1 << 1,
    }
}
