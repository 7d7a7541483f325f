/*
 * Runs the create-character screen. Start wires the return, create and random-name buttons and
 * subscribes to the login manager's creation result, and OnDestroy removes that subscription.
 * Create checks the nickname and hands it to the login manager; the outcome comes back through
 * OnFinishCreatePlayer and becomes a tip for the failure results. Return forces a connect, closes
 * this panel and asks the login main panel to show the login panel.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CreateCharacterPanel : MonoBehaviour
{
    /// <summary>
    /// 创建角色按钮
    /// </summary>
    public UIButton createCharacterButton;
    /// <summary>
    /// 返回按钮
    /// </summary>
    public UIButton returnButton;
    /// <summary>
    /// 随机名字按钮
    /// </summary>
    public UIButton randomNameButton;
    /// <summary>
    /// 名字输入
    /// </summary>
    public UIInput nameInput;
    /// <summary>
    /// 登录主界面管理
    /// </summary>
    public LoginMainPanel loginPanelManager;

    /// <summary>
    /// Taken in Start from the same GameObject; the RequireComponent attribute ensures one is
    /// present.
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel;

    void Start()
    {
        //获取面板打开关闭管理实例
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        //设置返回听过按钮
        EventDelegate.Add(returnButton.onClick, ReturnToLoginPanel);
       //设置创建角色按钮
        EventDelegate.Add(createCharacterButton.onClick, CreatePlayer);
        //设置随机名字按钮
        EventDelegate.Add(randomNameButton.onClick, GenerateRandomName);

        // CreatePlayer only sends the request, so this subscription is the only way this panel
        // learns the outcome.
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        //创建成功事件
        loginManager.OnFinishCreatePlayerEvent += OnFinishCreatePlayer;
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped when the singleton returns no instance.
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        if (loginManager != null)
        {
            loginManager.OnFinishCreatePlayerEvent -= OnFinishCreatePlayer;
        }
    }

    /// <summary>
    /// 点击返回按钮事件
    /// </summary>
    public void ReturnToLoginPanel()
    {
        //先强制请求连接一次才能断开
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        loginManager.ForceConnect();
        //关闭自身
        _selfOpenClosePanel.Close(false);
        //打开登录界面
        loginPanelManager.OpenLoginPanel();
    }


    /// <summary>
    /// 点开始游戏按钮事件
    /// </summary>
    public void CreatePlayer()
    {
        // The too-long check runs before the empty check, so a failing name shows exactly one tip
        // and nothing is sent.
        string nickName = nameInput.value;
        if (nameInput.IsValueTooLong(nameInput.value))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(19), null);
            return;
        }
        if (string.IsNullOrEmpty(nickName))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(20), null);
            return;
        }
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        // Nothing here changes the panel on success; feedback comes only from
        // OnFinishCreatePlayer.
        loginManager.CreatePlayer(nickName);
    }

  

    private void OnFinishCreatePlayer(CreatePlayerResult result)
    {
        if (Global.LOG)
        {
            Debug.Log("处理创建角色结果");
        }
        // Only ExistName, IllegalCharacter and UnknowError show a tip; any other result passes
        // without a message.
        if (result == CreatePlayerResult.ExistName)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5611), null);
        }
        else if (result == CreatePlayerResult.IllegalCharacter)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5624), null);
        }
        else if (result == CreatePlayerResult.UnknowError)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5614), null);
        }
    }

    private void GenerateRandomName()
    {
        RandomNamesConfig randomNamesCfg = Singleton<ConfigManager>.Instance.RandomNames;
        // When the config is missing, the input keeps its current text and the warning is logged
        // only when Global.DEBUG is set.
        if (randomNamesCfg == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RandomNames not loaded!");
            }
            return;
        }

        // This overwrites whatever the player typed; the generated name still goes through the
        // checks in CreatePlayer.
        nameInput.value = randomNamesCfg.GetRandomName();
    } 
}
