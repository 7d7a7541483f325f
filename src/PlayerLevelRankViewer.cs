/*
 * Fills the viewer's result player from the level-ranking entry cached by CharacterRankMgr,
 * finishing with null when no entry exists for the id.
 */
using System.Collections.Generic;


/// <summary>
/// 玩家等级排行榜信息浏览器
/// </summary>
public class PlayerLevelRankViewer : BaseViewer
{
    public PlayerLevelRankViewer(long playerId)
        : base(playerId)
    {
    }

    public override ViewPlayerType ViewType
    {
        get { return ViewPlayerType.PlayerLevelRank; }
    }

    /// <summary>
    /// All data comes from the cached rank entry, so FinishView runs synchronously in both
    /// outcomes.
    /// </summary>
    protected override void ViewPlayerImpl(long playerId)
    {
        CharacterRankMgr rankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        PlayerLevelRankBean rankInfo = rankMgr.FindPlayerLevelRankInfo(playerId);
        if (rankInfo == null)
        {
            FinishView(null);
            return;
        }

        _resultPlayer.PlayerId = rankInfo.PlayerId;
        _resultPlayer.PlayerLevel = rankInfo.PlayerLevel;
        _resultPlayer.PlayerName = rankInfo.PlayerName;
        _resultPlayer.VipLevel = rankInfo.VipLevel;
        _resultPlayer.Fighting = rankInfo.FightPower;
        // The displayed fighting character, with its growth and stage levels, is taken from the
        // rank entry.
        SetFightCharacter(rankInfo.CharacterId, rankInfo.GrowthLevel, rankInfo.StageLevel);
        _resultPlayer.GangId = rankInfo.GangId;
        _resultPlayer.GangName = rankInfo.GangName;
        _resultPlayer.ArenaRank = rankInfo.ArenaRank;

        List<CharacterSimpleInfo> srcArenaCharacters = rankInfo.GetArenaCharacters();
        List<CharacterSimpleInfo> dstArenaCharagers = _resultPlayer.GetArenaCharacters();
        // Existing entries are overwritten in place, and new ones are appended only when the
        // result list is shorter than the source.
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

        // Example: 4 old entries and 2 new leave 2 overwritten, and RemoveRange(2, 2) trims the
        // remainder.
        if (dstArenaCharagers.Count > srcArenaCharacters.Count)
        {
            dstArenaCharagers.RemoveRange(srcArenaCharacters.Count, dstArenaCharagers.Count - srcArenaCharacters.Count);
        }

        FinishView(_resultPlayer);
    }
}
