/*
 * Fills a small card with a character's head icon, its localized name taken from character config,
 * and fight power as a plain number. Awake only logs missing bindings, and Init still uses them.
 */
using UnityEngine;

public class CharacterBriefInfo : MonoBehaviour {
	public CharacterHeadIcon headIcon;
	public UILabel characterName;
	public UILabel fightPower;


	#region Built-In

	void Awake () {
		if(headIcon == null || characterName == null || fightPower == null) {
			if(Global.DEBUG) Debug.LogError("Bind Error: bind objects can not be null.");
			
			return;
		}
	}
	#endregion

	public void Init(int characterID, int power, int stage, int growthLevel) {
		headIcon.UpdateHead(characterID, stage, growthLevel);
		int nameId = Singleton<ConfigManager>.Instance.Character.GetConfigById (characterID).Name;
		characterName.text = LanUtil.GetLanStr(nameId);
		fightPower.text = power.ToString ();
	}
}
