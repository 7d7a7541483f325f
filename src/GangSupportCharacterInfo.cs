/*
 * Wire record for a hero a guild member lends for support: the owner's id followed by three nested
 * beans, written and read in the order id, base info, attributes, soul ability. Reordering either
 * method breaks the decoding of everything after the change.
 */
using System.IO;

/// <summary>
/// The hero a guild member lends for support: owner, hero, its attributes and soul ability.
/// </summary>
public class GangSupportCharacterInfo : IMessageSerialize {
	private long _playerId;
	/// <summary>
	/// The three beans start as fresh objects so Serialize can run before any setter; a property
	/// set to null would hand null to WriteBean.
	/// </summary>
	private CharacterSyncInfo _baseInfo = new CharacterSyncInfo();
	private AttributeInfo _attribute = new AttributeInfo();
	private SoulAbilityInfo _soulAbilityInfo = new SoulAbilityInfo();

	public GangSupportCharacterInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteBean(stream, _baseInfo);
		SerializeUtils.WriteBean(stream, _attribute);
		SerializeUtils.WriteBean(stream, _soulAbilityInfo);
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_baseInfo = SerializeUtils.ReadBean<CharacterSyncInfo>(stream);
		_attribute = SerializeUtils.ReadBean<AttributeInfo>(stream);
		_soulAbilityInfo = SerializeUtils.ReadBean<SoulAbilityInfo>(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public CharacterSyncInfo BaseInfo {
		get { return _baseInfo; }
		set { _baseInfo = value; }
	}
	public AttributeInfo Attribute {
		get { return _attribute; }
		set { _attribute = value; }
	}
	public SoulAbilityInfo SoulAbilityInfo {
		get { return _soulAbilityInfo; }
		set { _soulAbilityInfo = value; }
	}
}
