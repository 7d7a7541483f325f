/*
 * Owns the shared summary object that viewers fill and tells listeners when a view is done.
 * ViewPlayerInfo records the viewer and starts it. Stranger views finish through the server
 * response handled here, while other viewers call FinishView directly.
 */
using UnityEngine;

public class ViewPlayerMgr : GameSystem
{
    private PlayerSyncSimpleInfo _curViewPlayer;
    public PlayerSyncSimpleInfo CurViewPlayer { get { return _curViewPlayer; } }

    private BaseViewer _curViewer;

    public event Callback OnViewPlayerResultEvent;
    public event Callback<int> OnErrorMsgEvent;
    public ViewPlayerMgr()
    {

    }

    public override void Init()
    {
	Protocol protocol = UnityNetWork.Instance.Protocol;
	protocol.OnResViewPlayerInfoMessage += OnResViewPlayerInfoMessage;
    }

    public override void OnStart(bool isInit)
    {
	if ( !isInit )
	    return;

	// Built on the first start with three empty arena slots, which viewers overwrite or resize.
	_curViewPlayer = new PlayerSyncSimpleInfo();
	_curViewPlayer.CharacterSyncSimpleInfo = new CharacterSimpleInfo();
	_curViewPlayer.SetArenaCharacters(new System.Collections.Generic.List<CharacterSimpleInfo>());
	var list = _curViewPlayer.GetArenaCharacters();
	list.Add(new CharacterSimpleInfo());
	list.Add(new CharacterSimpleInfo());
	list.Add(new CharacterSimpleInfo());
    }

    private void OnResViewPlayerInfoMessage(Message message)
    {
	var info = message as ResViewPlayerInfoMessage;
	// Responses are applied only to a stranger view, and a successful response for a different
	// player id is dropped without raising any event.
	if ( _curViewer == null || _curViewer.ViewType != ViewPlayerType.Stranger )
	    return;

	if ( info.Result == 0 ) {
	    if ( _curViewer.PlayerId == info.PlayerSyncSimpleInfo.PlayerId )
		_curViewer.FinishView(info.PlayerSyncSimpleInfo);
	} else {
	    // A nonzero Result is passed on as the error code.
	    if ( OnErrorMsgEvent != null )
		OnErrorMsgEvent(info.Result);
	}
    }

    public void FinishView(PlayerSyncSimpleInfo playerInfo)
    {
	// Replaces the current summary with the given object, which may be the server's object rather
	// than the one built in OnStart, and the next viewer fills whichever object is stored here.
	_curViewPlayer = playerInfo;
	if ( OnViewPlayerResultEvent != null )
	    OnViewPlayerResultEvent();
    }

    public void ViewPlayerInfo(BaseViewer viewer)
    {
	_curViewer = viewer;
	viewer.ViewPlayerData();
    }
}
