/*
 * Owns the single GameSetting instance: Init loads it from a cached JSON text file and applies it,
 * Save writes it back to the same file, and the first start forces manual control and asks the
 * server for the stored settings. The server's reply overwrites the volumes and control mode
 * locally without echoing the mode back, while ChangePlayerSetting uploads the current values. It
 * also forwards player suggestions to the GM, keeps the GM's reply text, and keeps a new-message
 * flag whose setter method raises OnIMDidReceiveNotification.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


//设置里的 控制模式 存储在本地，也存入服务器
//上传本地数据时，客户端一定要加上本地缓存的控制模式字段
public class GameSettingMgr : GameSystem
{
    public enum OperationType
    {
        Init,
        Changed,
    }

    private bool isHaveNewMsg = false;
    public event Callback OnIMDidReceiveNotification;
    public bool IsHaveNewMsg { get { return isHaveNewMsg; } }

    /// <summary>
    /// Raises the event on every call, even when the flag value does not change.
    /// </summary>
    public void IMDidReceiveNotification(bool _isHaveNewMsg)
    {
        isHaveNewMsg = _isHaveNewMsg;

        if (OnIMDidReceiveNotification != null)
            OnIMDidReceiveNotification();

    }

    private GameSetting _gameSetting;
    private string _playerSuggestContent;


    public GameSettingMgr()
        : base()
    {
        // Handlers registered here are removed in Destroy, which skips the removal when the
        // network singleton is already gone.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGmSuggestToPlayerMessage += ResGmSuggestToPlayerMessage;
        protocol.OnResPlayerSettingMessage += ResPlayerSetting;
    }

    public string PlayerSuggestContent
    {
        get { return _playerSuggestContent; }
        set { _playerSuggestContent = value; }
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResGmSuggestToPlayerMessage -= ResGmSuggestToPlayerMessage;
            protocol.OnResPlayerSettingMessage -= ResPlayerSetting;
        }
    }

    public override void Init()
    {
        LoadLocalGameSetting();
    }

    public override void Save()
    {
        SaveCurGameSetting();
    }

    public override void OnStart(bool isInit)
    {
        // Only the first start forces manual mode. Because needSync defaults to true, a change
        // from the cached mode is also sent to the server before the full settings request.
        if (isInit == false)
            return;
        _gameSetting.SetControllMode(ControllMode.Manual);
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.GameSetting, true);

        ReqPlayerSetting(OperationType.Init);
    }

    public static bool IsManualControlModeUnlocked()
    {
        // For example, a last normal-difficulty level id of 12 against a configured requirement of
        // 10 unlocks manual mode, while 9 would not.
        int lastLevelId = Singleton<GameManager>.Instance.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        int needMission = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).ControlModeNeedMission;
        return lastLevelId >= needMission;
    }

    private void LoadLocalGameSetting()
    {
        string jsonString = ResourceManager.LoadTextFile("Cache/GameSettingCache");
        if (string.IsNullOrEmpty(jsonString) == false)
        {
            _gameSetting = JsonConvert.DeserializeObject<GameSetting>(jsonString);
        }

        // Covers both a missing or empty cache file and JSON text that deserializes to null, so
        // _gameSetting is never null after Init.
        if (_gameSetting == null)
        {
            _gameSetting = new GameSetting();
        }
        _gameSetting.Apply();
    }

    private void SaveCurGameSetting()
    {
        if (_gameSetting != null)
        {
            string jsonString = JsonConvert.SerializeObject(_gameSetting, Formatting.None);
            ResourceManager.SaveTextFile("Cache/GameSettingCache", jsonString);
        }
    }

    public GameSetting GameSetting { get { return _gameSetting; } }

    //-------------------请求游戏设置-------------------//
    public static void ReqSyncPlayerControllMode(ControllMode mode)
    {
        ReqSyncPlayerControlModeMessage message = new ReqSyncPlayerControlModeMessage();
        message.Type = (int)mode;
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ReqPlayerSetting(OperationType type, float bgVolume = 0, float effectVolume = 0, bool showNotification = true, ControllMode mode = ControllMode.Gesture)
    {
        ReqPlayerSettingMessage message = new ReqPlayerSettingMessage();
        message.Operation = (int)type;
        if (type == OperationType.Changed)
        {
            // Volumes go over the wire as integers scaled by 10000 and truncated, so 0.75 becomes
            // 7500 and 0.12345 becomes 1234.
            message.BackgroundVolume = (int)(bgVolume * 10000);
            message.EffectVolume = (int)(effectVolume * 10000);
            // The flag is inverted: showing notifications is sent as 0 and hiding them as 1. An
            // Init request leaves all these fields unset.
            message.ShowNotification = showNotification ? 0 : 1;
            // Any mode whose value is not 0 is sent as 1.
            message.ControllMode = (int)mode == 0 ? 0 : 1;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ResPlayerSetting(Message msg)
    {
        ResPlayerSettingMessage message = msg as ResPlayerSettingMessage;
        // Requires Init to have run so that _gameSetting exists. The volume setters also push
        // these values to the audio settings.
        _gameSetting.BackgroundVolume = message.BackgroundVolume * Global.INT_TO_FLOAT_FACTOR;
        _gameSetting.EffectVolume = message.EffectVolume * Global.INT_TO_FLOAT_FACTOR;

        ControllMode mode = (ControllMode)(message.ControllMode == 0 ? 0 : 1);
        // needSync is false because this value came from the server.
        _gameSetting.SetControllMode(mode, false);
    }

    public void ChangePlayerSetting()
    {
        ReqPlayerSetting(OperationType.Changed, _gameSetting.BackgroundVolume, _gameSetting.EffectVolume, true, _gameSetting.ControllMode);
    }

    public static void ReqPlayerSuggestToGM(string content)
    { 
        ReqPlayerSuggestToGMMessage message = new ReqPlayerSuggestToGMMessage();
        message.SuggestMsg = content;
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ResGmSuggestToPlayerMessage(Message message)
    {
        ResGmSuggestToPlayerMessage playerMessage = message as ResGmSuggestToPlayerMessage;
        PlayerSuggestContent = playerMessage.Context;
    }
}
