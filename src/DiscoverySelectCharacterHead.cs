/*
 * Wraps one head slot. UpdateHead records the character id and passes id, stage and growth level
 * to the CharacterHeadIcon on the same object. OnClickCharacterHead raises onClickHead with that
 * id, and id 0 marks an empty slot that ignores clicks.
 */
using UnityEngine;


public class DiscoverySelectCharacterHead : MonoBehaviour {

    public delegate void OnClickHead(int id);
    public event OnClickHead onClickHead;

    private CharacterHeadIcon     _headIcon;
    private int                  _characterId;

	/// <summary>
	/// Game logic start.
	/// </summary>
	void Start () {
        _headIcon = GetComponent<CharacterHeadIcon>();
	}
	
	/// <summary>
	/// 更新头像
	/// </summary>
	/// <param name="charId"></param>
    public void UpdateHead(int charId, int stage,int growthLevel) {
        _characterId = charId;
        _headIcon.UpdateHead(charId, stage, growthLevel, true);
    }
    public int CharacterId {
        get { return _characterId; }
    }

    public void OnClickCharacterHead() {
        if (_characterId == 0) {
            return;
        }
        if (onClickHead != null) {
            onClickHead(_characterId);
        }
    }
    	
}
