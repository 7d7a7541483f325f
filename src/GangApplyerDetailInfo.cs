/*
 * Packs an applicant bean followed by a short-prefixed list of character beans, and unpacks them
 * in the same order. Both methods must stay in step: the bean first, then the count, then each
 * element, so changing one side without the other misreads everything after it.
 */
using System.Collections.Generic;
using System.IO;


public class GangApplyerDetailInfo : IMessageSerialize {

	private GangApplyerInfo _applyerInfo;
	private List<CharacterSyncInfo> _characters = new List<CharacterSyncInfo>();

	public GangApplyerDetailInfo(){
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _applyerInfo);
		// The count goes out as a short just before the beans, so three characters write 3
		// followed by three beans.
		SerializeUtils.WriteShort(stream, (short)_characters.Count);
		foreach(var element in _characters) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_applyerInfo = SerializeUtils.ReadBean<GangApplyerInfo>(stream);
		int _charactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _charactersLength; i++)
		{
			_characters.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
		}
	}

public GangApplyerInfo ApplyerInfo
{
	set {
		_applyerInfo = value;
	}
	get {
		return _applyerInfo;
	}
}
public List<CharacterSyncInfo> GetCharacters()
{
	return _characters;
}
public void SetCharacters(List<CharacterSyncInfo> characters)
{
	_characters = characters;
}

}
