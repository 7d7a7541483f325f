/*
 * Switches between the login, server list and create-character panels and the login background. A
 * level start opens the login panel and closes the other two, passing true. The start of level
 * loading closes all three, passing false. The Open methods open only their own panel and set the
 * background; they never close another panel, so callers such as CreateCharacterPanel close their
 * own panel first.
 */
using UnityEngine;

public class LoginMainPanel : MonoBehaviour 
{
    /// <summary>
    /// 登录界面的背景，当在创建角色界面的时候不显示
    /// </summary>
	public GameObject loginBackGround;
    /// <summary>
    /// 登录面板
    /// </summary>
    public OpenClosePanel loginPanel;
    /// <summary>
    /// 选择服务器面板
    /// </summary>
    public OpenClosePanel serverPanel;
    /// <summary>
    /// 创建角色面板
    /// </summary>
    public OpenClosePanel createCharacterPanel;
  

    /// <summary>
    /// Both subscriptions are removed in OnDestroy, which checks each singleton for null first.
    /// </summary>
    void Awake()
    {
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        //监视登录的状态
        loginManager.OnLoginStateChangedEvent += OnLoginStateChanged;

        LevelManager levelManager = Singleton<LevelManager>.Instance;
        levelManager.LevelStartEvent += OnLevelStart;
        levelManager.LevelStartLoadingEvent += OnLevelStartLoading;
    }

    private void OnDestroy()
    {
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        if (loginManager != null)
        {
            loginManager.OnLoginStateChangedEvent -= OnLoginStateChanged;
        }

        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelStartEvent -= OnLevelStart;
            levelManager.LevelStartLoadingEvent -= OnLevelStartLoading;
        }
    }

    private void OnLevelStart()
    {
        loginPanel.Open(true);
        serverPanel.Close(true);
        createCharacterPanel.Close(true);
    }

    private void OnLevelStartLoading(string level)
    {
        loginPanel.Close(false);
        serverPanel.Close(false);
        createCharacterPanel.Close(false);
    }

    private void OnLoginStateChanged(LoginState state)
    {

    }

    public void OpenLoginPanel()
    {
        loginBackGround.SetActive(true);
        loginPanel.Open(false);
    }

    public void OpenServerListPanel()
    {
        loginBackGround.SetActive(true);
        serverPanel.Open(false);
    }

    public void OpenCreatePlayerPanel()
    {
        // The background is hidden only for the create-character panel; the other two open methods
        // show it again.
        loginBackGround.SetActive(false);
        createCharacterPanel.Open(false);
    }

}
