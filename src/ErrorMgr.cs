/*
 * Turns server error messages into OnErrorEvent notifications, and lets other managers, such as
 * EquipMgr on a failed level-up, raise the same event directly.
 */
using UnityEngine;

/// <summary>
/// 当前异常统一管理
/// </summary>
public class ErrorMgr : GameSystem
{
	public ErrorMgr()
	{
		var protocol = Singleton<UnityNetWork>.Instance.Protocol;
		protocol.OnResErrorMessage += ResErrorMsg;
	}

	public override void Destroy()
	{
		var unityNetWork = Singleton<UnityNetWork>.Instance;
		// Returns early if the network singleton is already gone, so teardown still completes.
		if (unityNetWork == null)
		{
			return;
		}
		var protocol = Singleton<UnityNetWork>.Instance.Protocol;
		protocol.OnResErrorMessage -= ResErrorMsg;
	}

	/// <summary>
	/// 当系统请求发生错误时候的回调
	/// </summary>
	public event Callback<SystemType, int, int> OnErrorEvent;

	/// <summary>
	/// 接收到服务器异常
	/// </summary>
	private void ResErrorMsg(Message message)
	{
		ResErrorMessage received = message as ResErrorMessage;
		SystemType system = (SystemType)received.SystemType;
		int errorType = received.ErrorId;
		// Listeners receive the server's ErrorId as the third argument, with 0 as the second.
		SendErrorEvent(system, 0, errorType);
	}

	// 发送系统错误
	public void SendErrorEvent(SystemType system, int errorType, int errorId = 0)
	{
		if (OnErrorEvent != null)
		{
			OnErrorEvent(system, errorType, errorId);
		}
	}
}
