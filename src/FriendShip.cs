/// <summary>
/// Holds a friendship level id and the attribute bonus for that level. Setting Id looks up the
/// level's config through ConfigManager and stores its AttributeAdditive. The lookup is skipped
/// when the id is unchanged. When no config exists for the id, the previous attributes are kept.
/// Constructing with 0 matches the field's default, so the lookup never runs and Attributes keeps
/// its default.
/// </summary>
public class FriendShip
{
    private int id;

    private CharacterAttributes attributes;

    public FriendShip(int id)
    {
        Id = id;
    }

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            if (id == value) return;

            id = value;

            FriendshipLevelConfigs config = Singleton<ConfigManager>.Instance.FriendshipLevel;
            FriendshipLevelConfig proto = config.GetConfigById(id);

            if (proto == null) return;

            attributes = proto.AttributeAdditive;
        }
    }

    public CharacterAttributes Attributes
    {
        get
        {
            return attributes;
        }
    }
}
