/*
 * Connects four share buttons to the share manager, each passing one ShareSDK platform type: QQ
 * Zone, QQ, WeChat and WeChat Moments. Closing goes through the main scene UI manager rather than
 * this object.
 */
using UnityEngine;
using cn.sharesdk.unity3d;

[RequireComponent(typeof(OpenClosePanel))]
public class SharePanel : MonoBehaviour {

    public UIButton btnQQzone;
    public UIButton btnQQfriend;
    public UIButton btnWeChatfriend;
    public UIButton btnWeCharFriendCircle;


    void Awake() {
        EventDelegate.Add(btnQQzone.onClick, OnQQzoneClick);
        EventDelegate.Add(btnQQfriend.onClick, OnQQfriendClick);
        EventDelegate.Add(btnWeChatfriend.onClick, OnWeChatfriendClick);
        EventDelegate.Add(btnWeCharFriendCircle.onClick, OnWeCharFriendCircleClick);
    }

    void OnDestroy() {

    }


    void OnQQzoneClick() {
        Singleton<ShareMgr>.Instance.Share(PlatformType.QZone);
    }

    void OnQQfriendClick() {
        Singleton<ShareMgr>.Instance.Share(PlatformType.QQ);
    }


    void OnWeChatfriendClick() {
        Singleton<ShareMgr>.Instance.Share(PlatformType.WeChat);
    }


    void OnWeCharFriendCircleClick() {
        Singleton<ShareMgr>.Instance.Share(PlatformType.WeChatMoments);
    }

    public void ClosePanel() {
        // The scene UI manager may not exist in the current scene; closing is then skipped.
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null) {
            mainSceneUIMgr.ClosePanel(PanelType.SharePanel);
        }
    }

    
}
