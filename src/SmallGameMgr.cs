
/// <summary>
/// Holds the rate-score list for a small game, as last sent by the server, and sends the player's
/// score. The constructor subscribes ResSmallGameInfo to the protocol, and each message it handles
/// replaces the whole list; Destroy unsubscribes it. ReqSmallgameScore sends a score request unless
/// the score is zero, in which case nothing is sent and a log line appears only when Global.LOG is
/// set.
/// </summary>
public class SmallGameMgr : GameSystem
{
    System.Collections.Generic.List<RateScore> _rateScoreList = new System.Collections.Generic.List<RateScore>();

    public SmallGameMgr()
    {
        Singleton<UnityNetWork>.Instance.Protocol.OnResSmallGameinfoMessage += ResSmallGameInfo;
    }
    public override void Destroy()
    {
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            netWork.Protocol.OnResSmallGameinfoMessage -= ResSmallGameInfo;
        }
        base.Destroy();
    }

    public System.Collections.Generic.List<RateScore> RateScoreList
    {
        get { return _rateScoreList; }
    }
    public override void Init()
    {
        base.Init();
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit) return;
    }
    public void ResSmallGameInfo(Message msg)
    {
        ResSmallGameinfoMessage gameMsg = msg as ResSmallGameinfoMessage;
        _rateScoreList = gameMsg.GetSmallGameInfo();
        if (_rateScoreList.Count == 0 && Global.LOG)
        {
            UnityEngine.Debug.Log("ResSmallGameinfoMessage smallGameInfo's count zero");
        }
    }
    public void ReqSmallgameScore(int score)
    {
        if (score == 0)
        {
            if (Global.LOG)
            {
                UnityEngine.Debug.Log("ReqSmallGameScoreMessage score is:" + score);
            }
            return;
        }
        ReqSmallGameScoreMessage message = new ReqSmallGameScoreMessage();
        message.Score = score;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }
}
