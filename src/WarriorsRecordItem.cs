/*
 * One entry in the fight record list. It writes the record's elapsed time, result, opponent name,
 * result text and score change to labels, and colors both result labels by win or loss. It also
 * keeps the record id, which CheckDetail raises through CheckEvent so the owning list can open the
 * detail view. That id is the one from the most recent SetRecordData call.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 - 战报 - Item //////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
public class WarriorsRecordItem : MonoBehaviour
{
    #region Public properties
    public UILabel labelTime;
    public UILabel labelResult;
    public UILabel labelScore;
    public UILabel labelPlayerName;
    public UILabel labelScoreResult;
    /// <summary>
    /// Raised by CheckDetail with the stored record id; the list panel attaches and detaches
    /// handlers.
    /// </summary>
    public event Callback<long> CheckEvent;
    #endregion

    #region Private properties
    /// <summary>
    /// Record id from the last SetRecordData call, reported by CheckDetail.
    /// </summary>
    private long _recordId;
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (labelTime == null || labelResult == null || labelScore == null || labelPlayerName == null || labelScoreResult == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsRecordItem component not bind!");
        }
    }
    #endregion

    #region Public methods
    public void SetRecordData(TopArenaFightRecord info)
    {
        _recordId = info.RecordId;
        // FightTime is multiplied by 60 before formatting, so a stored 90 is passed as 5400.
        labelTime.text = StringBuilderExtension.FormatPassedTime(info.FightTime * 60);
        bool isWin = info.IsWin == 1;
        string result = isWin ? LanUtil.GetLanStr(104518) : LanUtil.GetLanStr(104519);
        // The chosen ColorConfig entry is applied to both the result label and the result text
        // label.
        int colorIndex = isWin ? 13 : 14;
        labelResult.text = result;
        Color color = SceneSingleton<ColorConfig>.Instance.GetColor(colorIndex);
        labelResult.color = color;
        labelPlayerName.text = info.OppoCharacter.PlayerName;
        labelScoreResult.text = info.Result;
        labelScoreResult.color = color;
        int changeScore = info.ScoreChange;
        string upOrDownTips = string.Empty;
        // Only positive changes use the up format; zero falls to the down format with an absolute
        // value of 0.
        if (changeScore > 0)
        {
            upOrDownTips = string.Format(LanUtil.GetLanStr(104510), changeScore);
        }
        else
        {
            upOrDownTips = string.Format(LanUtil.GetLanStr(104511), Mathf.Abs(changeScore));
        }
        // Shows the player's score after the fight together with the change text.
        labelScore.text = string.Format(LanUtil.GetLanStr(6542), info.MyCharacter.Score, upOrDownTips);
    }

    public void CheckDetail()
    {
        // Does nothing when no handler is attached.
        if (CheckEvent != null)
            CheckEvent(_recordId);
    }
    #endregion
}
