/*
 * Subscribes to the protocol's game-start response for as long as the component lives, and runs
 * the assigned callback each time that response arrives; LoadMainScene starts the level named by
 * main.
 */
using UnityEngine;

/// <summary>
/// 断线重连也会触发这个回调
/// </summary>
public class LoginSuccessHandler : MonoBehaviour {
    public EventDelegate onLoginScuccessCallBack;
    public string main = "Main";

	void Awake () {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGameStartMessage += ResGameStart;
	}

    void OnDestroy() {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        // The network singleton may be gone at teardown, so the handler is removed only when it
        // still exists.
        if (network != null) {
            network.Protocol.OnResGameStartMessage -= ResGameStart;
        }
    }

    void ResGameStart(Message msg) {
        if (onLoginScuccessCallBack != null) {
            onLoginScuccessCallBack.Execute();
        }
    }

    public void LoadMainScene() {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.StartLevel(main, false);
    }
}
