/*
 * Bundles a member name, a gold amount and a nested character bean, serialized as string, int,
 * then bean. Deserialize reads the three back in exactly that order, so the field sequence forms
 * the wire layout and both methods must change together.
 */
using System.IO;


public class GangBagReceiveInfo : IMessageSerialize {

	private string _memberName;
	private int _gold;
	private CharacterSimpleInfo _fightCharacterInfo;

	public GangBagReceiveInfo(){
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _memberName);
		SerializeUtils.WriteInt(stream, _gold);
		SerializeUtils.WriteBean(stream, _fightCharacterInfo);
	}

	public void Deserialize(Stream stream) {
		_memberName = SerializeUtils.ReadString(stream);
		_gold = SerializeUtils.ReadInt(stream);
		_fightCharacterInfo = SerializeUtils.ReadBean<CharacterSimpleInfo>(stream);
	}

public string MemberName
{
	set {
		_memberName = value;
	}
	get {
		return _memberName;
	}
}
public int Gold
{
	set {
		_gold = value;
	}
	get {
		return _gold;
	}
}
public CharacterSimpleInfo FightCharacterInfo
{
	set {
		_fightCharacterInfo = value;
	}
	get {
		return _fightCharacterInfo;
	}
}

}
