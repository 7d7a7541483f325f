/*
 * Fills the viewer's result player from the local MainPlayer and the game managers rather than
 * from any cached record, then finishes with that result.
 */
using System.Collections.Generic;


/// <summary>
/// 自己信息浏览器
/// </summary>
public class SelfViewer : BaseViewer
{
    public SelfViewer(long playerId)
        : base(playerId)
    {
    }

    public override ViewPlayerType ViewType
    {
        get { return ViewPlayerType.Self; }
    }

    /// <summary>
    /// The playerId argument is not read; every value comes from the main player.
    /// </summary>
    protected override void ViewPlayerImpl(long playerId)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        MainPlayer player = gameMgr.MainPlayer;
        _resultPlayer.PlayerId = player.PlayerInfo.PlayerId;
        _resultPlayer.PlayerLevel = player.PlayerInfo.PlayerLevel;
        _resultPlayer.PlayerExp = player.PlayerInfo.Exp;
        _resultPlayer.PlayerName = player.PlayerInfo.PlayerName;
        _resultPlayer.VipLevel = player.PlayerInfo.VipLevel;
        // FightAbility is rounded to an int for display.
        _resultPlayer.Fighting = MathUtil.RoundToInt(player.FightAbility);
        // The fighting character is looked up by the mission's fighting character id, and its
        // growth and stage are read below without a null check.
        Character fightCharacter = player.GetCharacterById(gameMgr.Mission.FightingCharacter);
        SetFightCharacter(gameMgr.Mission.FightingCharacter, fightCharacter.GrowthLevel, fightCharacter.Stage);

        if (gameMgr.GangMgr.HasGang)
        {
            _resultPlayer.GangId = gameMgr.GangMgr.GangDetail.Info.GangId;
            _resultPlayer.GangName = gameMgr.GangMgr.GangDetail.Info.Name;
        }
        else
        {
            _resultPlayer.GangId = 0;
            _resultPlayer.GangName = string.Empty;
        }

        List<CharacterSimpleInfo> dstArenaCharagers = _resultPlayer.GetArenaCharacters();
        // When the arena is closed, the rank is 0 and the result's arena list is left as it was.
        if (!gameMgr.ArenaMgr.IsArenaOpen)
        {
            _resultPlayer.ArenaRank = 0;
        }
        else
        {
            _resultPlayer.ArenaRank = gameMgr.ArenaMgr.SelfArenaInfo.Rank;

            List<int> srcArenaCharacters = gameMgr.ArenaMgr.FightingCharacterList;
            List<CharacterSimpleInfo> dstArenaCharagers2 = _resultPlayer.GetArenaCharacters();
            for (int i = 0; i < srcArenaCharacters.Count; ++i)
            {
                Character arenaCharge = player.GetCharacterById(srcArenaCharacters[i]);
                if (i >= dstArenaCharagers2.Count)
                {
                    dstArenaCharagers2.Add(new CharacterSimpleInfo());
                }

                dstArenaCharagers2[i].CharacterId = srcArenaCharacters[i];
                // An arena id that the player does not own falls back to the fighting character's
                // growth and stage.
                dstArenaCharagers2[i].GrowthLevel = arenaCharge != null ? arenaCharge.GrowthLevel : fightCharacter.GrowthLevel;
                dstArenaCharagers2[i].StageLevel = arenaCharge != null ? arenaCharge.Stage : fightCharacter.Stage;
            }

            // The list is trimmed to the number of arena fighting characters, as in the other
            // viewers.
            if (dstArenaCharagers2.Count > srcArenaCharacters.Count)
            {
                dstArenaCharagers2.RemoveRange(srcArenaCharacters.Count, dstArenaCharagers2.Count - srcArenaCharacters.Count);
            }
        }

        FinishView(_resultPlayer);
    }
}
