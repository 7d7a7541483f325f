/*
 * Fills the viewer's result player from the fighting-power ranking entry cached by
 * CharacterRankMgr, finishing with null when no entry exists for the id.
 */
using System.Collections.Generic;


/// <summary>
/// 玩家战斗力排行榜信息浏览器
/// </summary>
public class PlayerPowerRankViewer : BaseViewer
{
    public PlayerPowerRankViewer(long playerId)
        : base(playerId)
    {
    }

    public override ViewPlayerType ViewType
    {
        get { return ViewPlayerType.PlayerPowerRank; }
    }

    /// <summary>
    /// Works like the level-rank viewer but reads PlayerFightingRankBean, whose Fighting field
    /// supplies the result's fighting value.
    /// </summary>
    protected override void ViewPlayerImpl(long playerId)
    {
        CharacterRankMgr rankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        PlayerFightingRankBean rankInfo = rankMgr.FindPlayerPowerRankInfo(playerId);
        if (rankInfo == null)
        {
            FinishView(null);
            return;
        }

        _resultPlayer.PlayerId = rankInfo.PlayerId;
        _resultPlayer.PlayerLevel = rankInfo.PlayerLevel;
        _resultPlayer.PlayerName = rankInfo.PlayerName;
        _resultPlayer.VipLevel = rankInfo.VipLevel;
        _resultPlayer.Fighting = rankInfo.Fighting;
        // The fighting character and its growth and stage levels come straight from the rank
        // entry.
        SetFightCharacter(rankInfo.CharacterId, rankInfo.GrowthLevel, rankInfo.StageLevel);
        _resultPlayer.GangId = rankInfo.GangId;
        _resultPlayer.GangName = rankInfo.GangName;
        _resultPlayer.ArenaRank = rankInfo.ArenaRank;

        List<CharacterSimpleInfo> srcArenaCharacters = rankInfo.GetArenaCharacters();
        List<CharacterSimpleInfo> dstArenaCharagers = _resultPlayer.GetArenaCharacters();
        // Result entries are reused in place, and new ones are added only when the source holds
        // more than the result list.
        for (int i = 0; i < srcArenaCharacters.Count; ++i)
        {
            if (i >= dstArenaCharagers.Count)
            {
                dstArenaCharagers.Add(new CharacterSimpleInfo());
            }

            dstArenaCharagers[i].CharacterId = srcArenaCharacters[i].CharacterId;
            dstArenaCharagers[i].GrowthLevel = srcArenaCharacters[i].GrowthLevel;
            dstArenaCharagers[i].StageLevel = srcArenaCharacters[i].StageLevel;
        }

        // Example: 6 old entries and 3 new; RemoveRange(3, 3) leaves exactly the three copied
        // entries.
        if (dstArenaCharagers.Count > srcArenaCharacters.Count)
        {
            dstArenaCharagers.RemoveRange(srcArenaCharacters.Count, dstArenaCharagers.Count - srcArenaCharacters.Count);
        }

        FinishView(_resultPlayer);
    }
}
