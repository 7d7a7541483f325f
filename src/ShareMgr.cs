/*
 * Once the game reports initialisation, initialises the ShareSDK component with the app id and
 * secret from the share config that matches the current channel label. Share later builds a
 * per-platform payload from that config. It picks one random content index and uses the same index
 * for the image and thumbnail arrays, passes the payload to the SDK, then sends a
 * ReqSharedMessage. GetShareConfig falls back to the "pf_android_default" entry when no config
 * matches the label.
 */
using System;
using System.Collections;
using UnityEngine;
using cn.sharesdk.unity3d;

/// <summary>
/// 本模块实现客户端分享功能
/// </summary>
public class ShareMgr : Singleton<ShareMgr>
{
    private ShareSDK _ssdk;
    private int _reqID;

    private Hashtable _shareContent = new Hashtable();

    protected override void Awake()
    {
        base.Awake();
        _ssdk = GetComponent<ShareSDK>();
        Singleton<GameInitializer>.Instance.GameInitEvent += OnGameInit;
    }

    protected override void OnDestroy()
    {
        GameInitializer gameInit = Singleton<GameInitializer>.Instance;
        if (gameInit != null)
        {
            gameInit.GameInitEvent -= OnGameInit;
        }
        base.OnDestroy();
    }
    private void OnGameInit()
    {
        string chanelLabel = string.Empty;
        chanelLabel = PlatformUtil.GetChannelLabel();
        // The default channel label is looked up as "default"; if that entry is missing,
        // GetShareConfig still falls back to the "pf_android_default" entry.
        if(chanelLabel == "pf_android_default")
        {
            chanelLabel = "default";
        }
        ShareConfig config = GetShareConfig(chanelLabel);
        if(Global.DEBUG)
        {
            Debug.LogFormat("chanelLabel:{0},AppId:{1}", chanelLabel, config.AppId);
        }
        _ssdk.Init(config.AppId,config.AppSecret);
    }

    public void Share(PlatformType type)
    {
        string chanelLabel = PlatformUtil.GetChannelLabel();

        ShareConfig config = GetShareConfig(chanelLabel);
        _shareContent.Clear();
        // Random.Range with int bounds excludes the upper bound, so index stays within Content.
        // The image and thumbnail arrays used below must hold at least as many entries as Content.
        int index = UnityEngine.Random.Range(0, config.Content.Length);
        if (type == PlatformType.QQ || type == PlatformType.QZone)
        {
            _shareContent["type"] = "2";
            _shareContent["title"] = LanUtil.GetLanStr(config.Title);
            _shareContent["content"] = LanUtil.GetLanStr(config.Content[index]);
            _shareContent["image"] = LanUtil.GetLanStr(config.Image[index]);
            _shareContent["thumbImg"] = LanUtil.GetLanStr(config.Thumbimg[index]);
            _shareContent["url"] = LanUtil.GetLanStr(config.Url);
        }
        else if (type == PlatformType.WeChat)
        {
            _shareContent["type"] = "2";
            _shareContent["title"] = LanUtil.GetLanStr(config.Title);
            _shareContent["content"] = LanUtil.GetLanStr(config.Content[index]);
            _shareContent["image"] = LanUtil.GetLanStr(config.HttpsImage[index]);
            _shareContent["thumbImg"] = LanUtil.GetLanStr(config.HttpsThumbimg[index]);
            _shareContent["url"] = LanUtil.GetLanStr(config.Url);
        }
        else if (type == PlatformType.WeChatMoments)
        {
            _shareContent["type"] = "2";
            // For moments the chosen content line becomes the title, and no separate content key
            // is set.
            _shareContent["title"] = LanUtil.GetLanStr(config.Content[index]);
            _shareContent["image"] = LanUtil.GetLanStr(config.HttpsImage[index]);
            _shareContent["thumbImg"] = LanUtil.GetLanStr(config.HttpsThumbimg[index]); 
            _shareContent["url"] = LanUtil.GetLanStr(config.Url);
        }
        // For any other platform type the table is still empty when it reaches ShareContent.
        _ssdk.ShareContent(_reqID, type, _shareContent);

        ReqSharedMessage msg = new ReqSharedMessage();
        // The request goes out right after the payload is handed to the SDK, without waiting for a
        // share result.
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }



    public static ShareConfig GetShareConfig(string chanelLabel)
    {
        ShareConfigs shareConfigs = Singleton<ConfigManager>.Instance.ShareConfig;
        ShareConfig config = shareConfigs.GetShareConfigByPlatformName(chanelLabel);
        if (config == null)
        {
            config = shareConfigs.GetShareConfigByPlatformName("pf_android_default");
        }
        return config;
    }

}
