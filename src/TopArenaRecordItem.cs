/*
 * One row in the fight history list: SetRecordData copies a record's time, result, opponent and
 * score change into labels and keeps the record id, and CheckDetail raises CheckEvent with that id
 * so the list panel can open the detail view.
 */
using UnityEngine;

//最强王者历史战绩
public class TopArenaRecordItem : MonoBehaviour 
{
    public UILabel labelTime;
    public UILabel labelResult;
    public UILabel labelScore;
    public UILabel labelPlayerName;
    public UILabel labelScoreResult;

    public event Callback<long> CheckEvent;

    private long _recordId;

    private void Awake()
    {
        if(labelTime == null ||
            labelResult == null ||
            labelScore == null ||
            labelPlayerName == null ||
            labelScoreResult == null)
        {
            if(Global.DEBUG)
                Debug.LogError("TopArenaRecordItem component not bind!");
        }
    }

    public void SetRecordData(TopArenaFightRecord info)
    {
        _recordId = info.RecordId;
        // FightTime is multiplied by 60 before it is passed to FormatPassedTime.
        labelTime.text = StringBuilderExtension.FormatPassedTime(info.FightTime * 60);

        bool isWin = info.IsWin == 1;
        string result = isWin ? LanUtil.GetLanStr(104518) : LanUtil.GetLanStr(104519);
        // Color indices 13 and 14 are looked up in ColorConfig, and the same color is applied to
        // the result label and to the score result label.
        int color = isWin ? 13 : 14;
        labelResult.text = result;
        Color col = SceneSingleton<ColorConfig>.Instance.GetColor(color);
        labelResult.color = col;

        labelPlayerName.text = string.Format(LanUtil.GetLanStr(4543),info.OppoCharacter.ServerName, info.OppoCharacter.PlayerName);
        labelScoreResult.text = info.Result;
        labelScoreResult.color = col;

        int scoreChange = info.ScoreChange;
        string changeScoreTemp = string.Empty;
        // A change of zero takes the else branch, so it is formatted with the loss template 104511
        // and a value of 0.
        if (scoreChange > 0)
        {
            changeScoreTemp = string.Format(LanUtil.GetLanStr(104510), scoreChange);
        }
        else
        {
            changeScoreTemp = string.Format(LanUtil.GetLanStr(104511), Mathf.Abs(scoreChange));
        }

        labelScore.text = string.Format(LanUtil.GetLanStr(6542),info.MyCharacter.Score, changeScoreTemp);
    }

    /// <summary>
    /// Sends the id from the last SetRecordData call, or 0 if that method has not run yet.
    /// </summary>
    public void CheckDetail()
    {
        if (CheckEvent != null)
            CheckEvent(_recordId);
    }
}
