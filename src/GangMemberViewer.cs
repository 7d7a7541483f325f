/*
 * Fills the viewer's result player from the gang member record held by the local GangManager,
 * finishing with null when no member matches the id.
 */
using System.Collections.Generic;

/// <summary>
/// 帮派成员信息浏览器
/// </summary>
public class GangMemberViewer : BaseViewer
{
    public GangMemberViewer(long playerId)
        : base(playerId)
    {
    }

    public override ViewPlayerType ViewType
    {
        get { return ViewPlayerType.GangMember; }
    }

    /// <summary>
    /// The lookup is local, so FinishView is called synchronously in both outcomes.
    /// </summary>
    protected override void ViewPlayerImpl(long playerId)
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        GangMemberInfo info = gangMgr.GetGangMemberInfoByPlayerID(playerId);
        if (info == null)
        {
            FinishView(null);
            return;
        }

        _resultPlayer.PlayerId = playerId;
        _resultPlayer.PlayerLevel = info.Level;
        _resultPlayer.PlayerName = info.Name;
        _resultPlayer.VipLevel = info.Vip;
        _resultPlayer.Fighting = info.FightPower;
        SetFightCharacter(info.Character, info.GrowthLevel, info.StageLevel);
        // Gang id and name come from the gang detail held by GangManager, not from the member
        // record.
        _resultPlayer.GangId = gangMgr.GangDetail.Info.GangId;
        _resultPlayer.GangName = gangMgr.GangDetail.Info.Name;
        _resultPlayer.ArenaRank = info.ArenaRank;

        List<CharacterSimpleInfo> srcArenaCharacters = info.GetArenaCharacters();
        List<CharacterSimpleInfo> dstArenaCharagers = _resultPlayer.GetArenaCharacters();
        // Reuses existing entries in the result's arena list and appends new ones only when the
        // list is shorter than the source.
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

        // Example: with 5 old entries and 3 new, the first 3 are overwritten and RemoveRange(3, 2)
        // drops the rest, so both lists have the same length.
        if (dstArenaCharagers.Count > srcArenaCharacters.Count)
        {
            dstArenaCharagers.RemoveRange(srcArenaCharacters.Count, dstArenaCharagers.Count - srcArenaCharacters.Count);
        }

        FinishView(_resultPlayer);
    }
}
