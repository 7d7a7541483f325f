/*
 * Runs a debug quick-login in Unity. On Start it replaces a blank account or player name with a
 * random numbered one. It then subscribes to the LoginManager singleton's server-list and
 * login-state events. When the server list changes, it selects the server named by _server and
 * connects. Later state callbacks create a player named _playerName when the account has none, and
 * log the main player's ids once the game starts. OnDestroy removes both handlers.
 */
using UnityEngine;



/// <summary>  
/// 快捷登录的脚本
/// </summary> 
[AddComponentMenu("添加Custom/帮助脚本/快捷登录脚本")]
public class DebugLoginScript : MonoBehaviour {
    //账户登录信息
    public string _accountName;
    public string _playerName;
    public string _server = "37";
    private string passWord = "123456";

    /// <summary>
    /// The integer overload of Random.Range excludes its upper bound, so generated names run from
    /// account0 to account9999 and player0 to player9999.
    /// </summary>
    private void Start()
    {
        //如果账户名称为空
        if (_accountName.Trim().Length == 0)
            //那么随机生成账户号码
            _accountName = "account" + UnityEngine.Random.Range(0, 10000);
        //如果玩家名称为空
        if (_playerName.Trim().Length == 0)
            //那么随机生成玩家姓名
            _playerName = "player" + UnityEngine.Random.Range(0, 10000);
        //获取LoginManager
        var srv = Singleton<LoginManager>.Instance;
        //监听服务器列表和登录状态的变化
        srv.OnServerListChangeEvent += OnServerListChanged;
        srv.OnLoginStateChangedEvent += OnLoginStateChanged;
    }
    //服务器列表变化时
    private void OnServerListChanged()
    {
        // _server is matched by name, not id, so the default "37" must equal a server's name in
        // the received list.
        var srv = Singleton<LoginManager>.Instance;
        //按名称选择服务器
        srv.SelectServerByName(_server);
        //连接游戏服务器
        srv.ConnectGameServer();
    }


    private void OnDestroy()
    {
        var srv = Singleton<LoginManager>.Instance;
        // Unsubscribing is skipped when Instance returns null, which avoids a null dereference
        // during teardown.
        if (srv != null)
        {
            srv.OnServerListChangeEvent -= OnServerListChanged;
            srv.OnLoginStateChangedEvent -= OnLoginStateChanged;
        }
    }  

    private void OnLoginStateChanged(LoginState state)
    {
        // Only these four states get handling; any other LoginState is ignored.
        if (state == LoginState.Connected)
        {
            Login(_accountName, passWord);//连接成功后登录账户
        }
        else if (state == LoginState.LoginSuccessNoPlayer)
        {
            CreatePlayer(_playerName);//账户下没有玩家，那就用玩家名称创建一个
        }
        else if (state == LoginState.GameStart)
        {
            PlayerBaseInfo _player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
            var account = _player.AccountId;
            var playerId = _player.PlayerId;
            var playerName = _player.PlayerName;
            UnityEngine.Debug.Log("玩家【" + playerName + "】 【账号id=" + account+", 玩家id="+ playerId + "】游戏初始化成功!");
        }
        else if (state == LoginState.LoginSuccess)
        {
            UnityEngine.Debug.Log("Login success");
        }
    }

    /// <summary>
    /// 账户登录
    /// </summary>
    /// <param name="nameId"></param>
    /// <param name="passWord"></param>
    private void Login(string nameId, string passWord)
    {
        UnityEngine.Debug.Log("Start logining");
    }

    /// <summary>
    /// 创建一个新玩家
    /// </summary>
    /// <param name="name"></param>
    private void CreatePlayer(string name)
    {
        UnityEngine.Debug.Log("Start create player");
        Singleton<LoginManager>.Instance.CreatePlayer(name);
    }
}
