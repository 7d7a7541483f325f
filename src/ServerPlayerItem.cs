/*
 * Fills one last-played row: server info looked up by the stored server id, the role's level and
 * name, and the head of its fighting character.
 */
using UnityEngine;

public class ServerPlayerItem : MonoBehaviour
{
	public ServerInfoItem serverInfo;
	public UILabel playerLevelLab;
	public UILabel playerNameLab;
	public CharacterHeadIcon characterHead;

	private void Awake()
	{
		if(serverInfo == null || 
			playerLevelLab == null ||
			playerNameLab == null )
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("ServerPlayerItem bind error");
			}
			return;
		}
	}

	public void UpdateServerInfo(ServerPlayerShortInfo serverPlayerInfo)
	{
		serverInfo.UpdateServerInfo(Singleton<LoginManager>.Instance.GetServerInfo(serverPlayerInfo.serverId));
		playerLevelLab.text = string.Format(LanUtil.GetLanStr(2419), serverPlayerInfo.roleLevel);
		playerNameLab.text = serverPlayerInfo.roleName;
		// A character id of 0 shows the unknown head instead of a character.
		if(serverPlayerInfo.fightCharacterId == 0)
		{
			characterHead.SetUnknowState();
		}
		else
		{
			characterHead.UpdateHead((int)serverPlayerInfo.fightCharacterId, (int)serverPlayerInfo.fightCharacterStage, (int)serverPlayerInfo.fightCharacterGrowthLevel, true);
		}
	}
}
