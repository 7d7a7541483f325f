/*
 * Shows one opponent card in the butterfly battle. OnRefreshOpponentInfo fills the name, robbable
 * amount, fight ability and gang labels from a ButterflyOpponentInfo and keeps that info.
 * SelectOpponent later raises OnSelectOpponent with the kept info's player id.
 */
using UnityEngine;

/// <summary>
/// 御魂战，单个对手面板
/// 2016/12/14
/// </summary>
public class ButterflyOpponent : MonoBehaviour
{
    public UILabel opponentName;
    public UILabel opponentIncome;
    public UILabel opponentAbility;
    public UILabel opponentGangName;

    /// <summary>
    /// Set only at the end of a successful refresh, so a null refresh leaves the previous opponent
    /// in place.
    /// </summary>
    private ButterflyOpponentInfo _info;

    public ButterflyOpponentInfo Info
    {
        get { return _info; }
    }

    void Start()
    {
        // The early return only ends Start. It logs in debug builds but does not stop later calls
        // from using the null labels.
        if (opponentName == null
            || opponentIncome == null
            || opponentAbility == null
            || opponentGangName == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GameObject " + gameObject.name + " ButterflyOpponent Property hasd null!");
            }
            return;
        }
    }

    public void OnRefreshOpponentInfo(ButterflyOpponentInfo opponentInfo)
    {
        if (opponentInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ArenaOpponentInfo is null!");
            }
            return;
        }

        ButterflyMgr butterflyMgr = Singleton<GameManager>.Instance.ButterflyMgr;
        // 玩家名
        opponentName.text = opponentInfo.PlayerName;

        // 玩家收入
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();

        // None shows half of ButterflyCount rounded down, so 7 gives 3. The two named fail types
        // show fixed texts, and any other result leaves the income label showing whatever it
        // showed before.
        ButterflyMgr.ButterflyFailType resultType = butterflyMgr.IsOpponentCanRob(opponentInfo.PlayerId);
        if (resultType == ButterflyMgr.ButterflyFailType.None)
        {
            int canRobNum = Mathf.FloorToInt(opponentInfo.ButterflyCount / 2);
            sb.AppendFormat(LanUtil.GetLanStr(3216), canRobNum);
            opponentIncome.text = sb.ToString();
        }
        else if (resultType == ButterflyMgr.ButterflyFailType.OpponentGraduated)
        {
            opponentIncome.text = LanUtil.GetLanStr(3233);
        }
        else if (resultType == ButterflyMgr.ButterflyFailType.OpponentHasNoButterfly)
        {
            opponentIncome.text = LanUtil.GetLanStr(3234);
        }

        // 玩家战力
        int fightAbility = ButterflyMgr.GetFightAbility(opponentInfo.GetOppoCharacterInfos());
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(3213), fightAbility);
        opponentAbility.text = sb.ToString();

        // 派系名称
        if (!string.IsNullOrEmpty(opponentInfo.GangName))
        {
            opponentGangName.text = string.Format(LanUtil.GetLanStr(2548), opponentInfo.GangName);
        }
        else
        {
            opponentGangName.text = LanUtil.GetLanStr(2549);
        }

        _info = opponentInfo;
    }

    public event OnSelect OnSelectOpponent;
    /// <summary>
    /// Requires an earlier OnRefreshOpponentInfo with non-null info, because it reads
    /// _info.PlayerId. With no subscribers nothing happens.
    /// </summary>
    public void SelectOpponent()
    {
        if (OnSelectOpponent != null)
        {
            OnSelectOpponent(_info.PlayerId);
        }
    }

    public delegate void OnSelect(long id);
}
