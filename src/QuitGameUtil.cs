/*
 * Handles quitting on Android: each press of Escape asks to quit once, and releasing the key
 * re-arms it.
 */
using UnityEngine;


public class QuitGameUtil : MonoBehaviour {

    bool _isExit = false;
    void Update() {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // _isExit blocks repeated calls until Escape is released.
        if (!_isExit && Input.GetKeyDown(KeyCode.Escape))
        {
            _isExit = true;
            QuitGameUtil.QuitGame();
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            _isExit = false;
        }
    }

    public static void QuitGame(bool isForceQuit = false)
    { 
        // Unless forced, an enabled platform gets GameManager.QuitGame directly. Otherwise a
        // yes/no alert appears, and only yes calls GameManager.OnQuitGame.
        if (PlatformUtil.IsEnabled() && !isForceQuit)
        {
            Singleton<GameManager>.Instance.QuitGame();
            return;
        }

        if (Global.LOG)
        {
            Debug.Log("confirm quit game");
        }
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4102), OnQuitGameConfirmed);
    }

    private static void OnQuitGameConfirmed(bool yesOrNo)
    {
        if (yesOrNo)
        {
            Singleton<GameManager>.Instance.OnQuitGame();
        }
    }
}
