/*
 * Fills a head panel for another player in a world boss battle. SetPlayerInfo looks the player up
 * by id and writes a level-prefixed name, plus the character's name in its stage colour. It then
 * attaches the panel to a target transform and spreads its widgets into a depth band. Clicking
 * checkBtn opens that player's info panel using the stored id.
 */
using System.Text;
using UnityEngine;

public class BattlePlayerHeadPanel : HeadPanel
{
    public const int MIN_WIDGET_DEPTH = 20;

    public UILabel labPlayerName;
    public UILabel labCharacterName;
    public UISprite nameBack;
    public UISprite vipIcon;
    public UIButton checkBtn;
    public UIFollowTarget followTarget;
    public UIWidget[] componentWidgetList;

    /// <summary>
    /// Set before the lookup in SetPlayerInfo, so OnCheckPlayerInfo uses this id even when the
    /// player was not found.
    /// </summary>
    private long _playerId;

    public override void Awake1()
    {
        if (labPlayerName == null || labCharacterName == null || nameBack == null || vipIcon == null || checkBtn == null || followTarget == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("PlayerHeadPanel component not bind!");
            }
        }

        EventDelegate.Add(checkBtn.onClick, OnCheckPlayerInfo);
    }

    public override void Destroy1() 
    {
        
    }

    public override void SetPlayerInfo(Camp type, long playerId, CharacterSyncInfo character, int characterId, Transform target, Vector3 targetOffset, int depth)
    {
        _playerId = playerId;
        PlayerSyncInfo playerInfo = Singleton<GameManager>.Instance.WorlBossMgr.GetOtherPlayerInfoById(_playerId);
        if (playerInfo == null)
        {
            // An unknown player leaves the labels and follow target as any earlier call set them.
            return;
        }
        vipIcon.gameObject.SetActive(playerInfo.VipLevel > 0);
        labPlayerName.text = GetPlayerName(playerInfo.PlayerName, playerInfo.PlayerLevel);
        labPlayerName.color = Color.white;
        if (character != null)
        {
            SetCharacterName(character.CharacterId, character.StageLevel);
        }
        followTarget.targetOffset = targetOffset;
        followTarget.Target = target;
        SetComponentDepth(depth);
    }

    private void SetComponentDepth(int depth)
    {
        for (int i = 0, count = componentWidgetList.Length; i < count; i++)
        {
            // Each panel takes a block of count depths above MIN_WIDGET_DEPTH. Depth 2 with 4
            // widgets gives 28 to 31, and depth 3 starts at 32, so two panels never share a depth.
            componentWidgetList[i].depth = depth * count + i + MIN_WIDGET_DEPTH;
        }
    }

    private string GetPlayerName(string name, int level)
    {
        // Cleared first because the builder is shared. The result is a text by id, then the level,
        // a space and the name.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(LanUtil.GetLanStr(30));
        sb.Append(level.ToString());
        sb.Append(" ");
        sb.Append(name);

        return sb.ToString();
    }

    private void SetCharacterName(int characterId, int stageLevel)
    {
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        labCharacterName.text = LanUtil.GetLanStr(characterConfig.Name);
        labCharacterName.color = SceneSingleton<ColorConfig>.Instance.GetStageColor(stageLevel);
    }

    public override void ReleaseFollowTarget()
    {
        followTarget.Target = null;
    }

    private void OnCheckPlayerInfo()
    {
        OtherPlayerInfo.PlayerInfo param = new OtherPlayerInfo.PlayerInfo(SystemType.WorldBoss, _playerId);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.WorldBossSyncPlayerPanel, false, param);
    }
}
