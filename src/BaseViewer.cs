/*
 * Fills the view manager's shared player-summary object with data about one player and hands it
 * back to the manager. ViewPlayerData first takes the manager's current summary object and resets
 * its arena rank, then lets the subclass fill it for the stored player id. The subclass ends by
 * calling FinishView, which passes on either the filled object or, on failure, the same object
 * with PlayerId set to 0, and then drops the reference. ContactViewer reads its data straight from
 * the friends list, so it finishes within the same call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseViewer
{
    protected PlayerSyncSimpleInfo _resultPlayer;
    protected long _playerId;
    public BaseViewer(long playerId)
    {
        _playerId = playerId;
    }

    public long PlayerId
    {
        get { return _playerId; }
    }


    /// <summary>
    /// InitResult has to run first, because ViewPlayerImpl writes straight into _resultPlayer,
    /// which stays null until InitResult fetches it.
    /// </summary>
    public void ViewPlayerData()
    {
        InitResult();
        ViewPlayerImpl(_playerId);
    }

    private void InitResult()
    {
        ViewPlayerMgr viewMgr = GameManager.Instance.ViewPlayerMgr;
        _resultPlayer = viewMgr.CurViewPlayer;
        // The summary object is reused from view to view, so a viewer that never sets the rank
        // would otherwise show the previous player's value.
        _resultPlayer.ArenaRank = 0;
    }

    protected abstract void ViewPlayerImpl(long playerId);
    public abstract ViewPlayerType ViewType { get; }

    /// <summary>
    /// Writes into the nested character summary in place, so CharacterSyncSimpleInfo must already
    /// exist on the shared object.
    /// </summary>
    protected void SetFightCharacter(int charId, int growthLevel, int stageLevel)
    {
        CharacterSimpleInfo characterInfo = _resultPlayer.CharacterSyncSimpleInfo;
        characterInfo.CharacterId = charId;
        characterInfo.GrowthLevel = growthLevel;
        characterInfo.StageLevel = stageLevel;
    }

    public void Clear()
    {
        _resultPlayer = null;
    }

    /// <summary>
    /// A null playerInfo marks a failed lookup, and the manager still receives an object, flagged
    /// by PlayerId 0. Clear runs afterwards, so _resultPlayer is null until the next
    /// ViewPlayerData.
    /// </summary>
    public virtual void FinishView(PlayerSyncSimpleInfo playerInfo)
    {
        if (playerInfo == null)
        {
            //请求返回失败
            _resultPlayer.PlayerId = 0;
            GameManager.Instance.ViewPlayerMgr.FinishView(_resultPlayer);
        }
        else
        {
            GameManager.Instance.ViewPlayerMgr.FinishView(playerInfo);
        }

        Clear();
    }
}

public class ContactViewer : BaseViewer
{
    public ContactViewer(long playerId)
        : base(playerId)
    {
    }

    public override ViewPlayerType ViewType
    {
        get { return ViewPlayerType.Contact; }
    }

    protected override void ViewPlayerImpl(long playerId)
    {
        FriendShipMgr friendshipMgr = GameManager.Instance.FriendShipMgr;
        // Only the friends list is searched, so a player who is not in it ends at once as a failed
        // view.
        RelationshipPlayer relationshipPlayer = friendshipMgr.GetRelationshipPlayer(RelationshipType.FriendsList, playerId);
        if (relationshipPlayer == null)
        {
            FinishView(null);
            return;
        }

        _resultPlayer.PlayerId = relationshipPlayer.PlayerId;
        _resultPlayer.PlayerLevel = relationshipPlayer.Level;
        _resultPlayer.PlayerName = relationshipPlayer.PlayerName;
        _resultPlayer.VipLevel = relationshipPlayer.Vip;
        _resultPlayer.Fighting = relationshipPlayer.FightPower;
        SetFightCharacter(relationshipPlayer.CharacterId, relationshipPlayer.GrowthLevel, relationshipPlayer.StageLevel);
        _resultPlayer.GangId = relationshipPlayer.GangId;
        _resultPlayer.GangName = relationshipPlayer.GangName;
        _resultPlayer.ArenaRank = relationshipPlayer.ArenaRank;

        List<CharacterSimpleInfo> playerArenaCharList = relationshipPlayer.GetArenaCharacters();
        List<CharacterSimpleInfo> resultArenaCharList = _resultPlayer.GetArenaCharacters();
        // Copies arena characters field by field into the existing slots and appends a slot when
        // the source is longer. Example: 3 result slots and 4 source entries add one slot, while 3
        // slots and 2 entries leave one extra, which is removed below.
        for (int i = 0; i < playerArenaCharList.Count; ++i)
        {
            if (i >= resultArenaCharList.Count)
                resultArenaCharList.Add(new CharacterSimpleInfo());

            resultArenaCharList[i].CharacterId = playerArenaCharList[i].CharacterId;
            resultArenaCharList[i].GrowthLevel = playerArenaCharList[i].GrowthLevel;
            resultArenaCharList[i].StageLevel = playerArenaCharList[i].StageLevel;
        }
        if (resultArenaCharList.Count > playerArenaCharList.Count)
            resultArenaCharList.RemoveRange(playerArenaCharList.Count, resultArenaCharList.Count - playerArenaCharList.Count);


        FinishView(_resultPlayer);
    }
}
