/*
 * Shows one guild support character's head icon and fight power, with the owning member's name and
 * level, and opens a detail panel for that member when tapped. SetInstance stores the player id
 * that a later click passes to the detail panel.
 */
using UnityEngine;

public class AssistCharacterInfo : MonoBehaviour
{
	public UIButton selfBtn;
	public CharacterHeadIcon headIcon;
	public UILabel characterNameAndLevel;
	public UILabel fightPowerLabel;
	public OpenClosePanel characterDetailPanel;


	long _playerId;

	#region Property show

	public long PlayerId {
		get {
			return _playerId;
		}
	}

	#endregion

	#region Built-In

	void Awake() {
		// When any binding is missing the click handler is never registered, so the button does
		// nothing.
		if(selfBtn == null || headIcon == null || fightPowerLabel == null || characterNameAndLevel == null || characterDetailPanel == null) {
			if(Global.DEBUG) Debug.LogError("Bind Error: bind objects can not be null.");
			
			return;
		}
        EventDelegate.Add(selfBtn.onClick, OnClick);
	}

	#endregion

	#region Event Handler

	void OnClick() {
		characterDetailPanel.Open(false, _playerId);

	}

	#endregion

	public void SetInstance(GangSupportCharacterInfo info) {
		_playerId = info.PlayerId;
		headIcon.UpdateHead(info.BaseInfo.CharacterId, info.BaseInfo.StageLevel, info.BaseInfo.GrowthLevel);
		fightPowerLabel.text = string.Format(LanUtil.GetLanStr(4809), info.BaseInfo.Fighting);

		// A shared builder from Global is reused, so Clear drops any text an earlier caller left
		// in it.
		System.Text.StringBuilder sb = Global.defaultStringBuilder;
		sb.Clear();
        // The name and level come from the guild member list, looked up by player id, not from the
        // support info.
        GangMemberInfo member = GameManager.Instance.GangMgr.GetGangMemberInfoByPlayerID(info.PlayerId);
		sb.Append(member.Name);
        sb.AppendFormat(LanUtil.GetLanStr(4646), member.Level);
        characterNameAndLevel.text = sb.ToString();
	}
}
