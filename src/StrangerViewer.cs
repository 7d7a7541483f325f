/// <summary>
/// 玩家信息浏览器
/// </summary>
public class StrangerViewer : BaseViewer
{
    public StrangerViewer(long playerId)
        : base(playerId)
    {
    }

    public override ViewPlayerType ViewType
    {
        get { return ViewPlayerType.Stranger; }
    }

    /// <summary>
    /// Sends a view request carrying the player id over UnityNetWork; no result is set and
    /// FinishView is not called here.
    /// </summary>
    protected override void ViewPlayerImpl(long playerId)
    {
        ReqViewPlayerInfoMessage sendData = new ReqViewPlayerInfoMessage();
        sendData.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(sendData, false);
    }
}
