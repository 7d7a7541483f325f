/*
 * Displays one arena opponent's name, rank, fight ability, guild and level, and keeps that
 * opponent's info so SelectOpponent can raise OnSelectOpponent with its PlayerId.
 */
using UnityEngine;

public class ArenaOpponent : MonoBehaviour
{

    /// <summary>
    /// Receives the PlayerId of the opponent shown by this component.
    /// </summary>
    public delegate void OnSelect(long id);
    public event OnSelect OnSelectOpponent;

    // 对手名称
    public UILabel opponentName;

    // 对手排名
    public UILabel opponentRank;

    // 对手战斗力
    public UILabel opponentAbility;

    // 对手公会名称
    public UILabel opponentGangName;

    // 对手玩家等级
    public UILabel labelPlayerLevel;

    private ArenaOpponentInfo _opponentInfo;

    void Start()
    {
        if (opponentName == null || opponentRank == null || opponentAbility == null || opponentGangName == null || labelPlayerLevel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GameObject " + gameObject.name + " ArenaOpponent not bind properly!");
            }

            return;
        }
    }

    public void RefreshOpponentInfo(ArenaOpponentInfo opponentInfo)
    {
        // Null input leaves the labels and the stored opponent info as they were.
        if (opponentInfo == null)
        {
            return;
        }


        opponentName.text = opponentInfo.PlayerName;
        var sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(2520), opponentInfo.Rank);
        opponentRank.text = sb.ToString();

        int fightAbility = ArenaMgr.GetFightAbility(opponentInfo.GetOppoCharacterInfos());
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(2521), fightAbility);
        opponentAbility.text = sb.ToString();

        // A present guild name is inserted into a format string; an empty or null name shows a
        // separate fixed string instead.
        if (!string.IsNullOrEmpty(opponentInfo.GangName))
        {
            opponentGangName.text = string.Format(LanUtil.GetLanStr(2548), opponentInfo.GangName);
        }
        else
        {
            opponentGangName.text = LanUtil.GetLanStr(2549);
        }

        labelPlayerLevel.text = string.Format(LanUtil.GetLanStr(3814), opponentInfo.PlayerLevel);

        // Stored last, after every label is set, and read by SelectOpponent.
        _opponentInfo = opponentInfo;
    }

    /// <summary>
    /// Raises OnSelectOpponent with the PlayerId of the most recently refreshed opponent; with no
    /// subscribers it does nothing.
    /// </summary>
    public void SelectOpponent()
    {
        if (OnSelectOpponent != null)
        {
            OnSelectOpponent.Invoke(_opponentInfo.PlayerId);
        }
    }
}
