/*
 * Tracks whether the reactor feature is unlocked from the main player's level, and sends reactor
 * requests and handles their results. The constructor subscribes to the fusion result message and
 * Init subscribes to player attribute changes; Destroy removes both. Requests are checked against
 * the player's held items before sending. A successful result raises OnReactorRewardEvent with the
 * reactor type and the item received.
 */
using System;
using UnityEngine;

/// <summary>
/// 核反应堆系统.
/// </summary>
public class ReactorMgr : GameSystem {
    /// <summary>
    /// Once this is true, attribute-change handling stops re-checking the unlock level.
    /// </summary>
    private bool _isOpen = false;

    /// <summary>
    /// 反应堆获得道具事件.
    /// </summary>
    public event Callback<ReactorType, ItemInfo> OnReactorRewardEvent;

    public ReactorMgr () {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResNuclearFusionMessage += this.OnResNuclearFusionMsg;
    }

    public override void Destroy () {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;

        // Teardown checks that the network and game manager still exist before unsubscribing from
        // them.
        if (network != null) {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;

            protocol.OnResNuclearFusionMessage -= this.OnResNuclearFusionMsg;
        }

        GameManager manager = Singleton<GameManager>.Instance;

        if (manager != null) {
            manager.MainPlayer.OnPlayerAttributeChangedEvent -= this.OnPlayerAttributeChanged;
        }
    }

    public override void Init () {
        GameManager manager = Singleton<GameManager>.Instance;

        // Needs the GameManager and its MainPlayer to exist when Init runs.
        manager.MainPlayer.OnPlayerAttributeChangedEvent += this.OnPlayerAttributeChanged;
    }

    public override void OnLogin (bool isInit) {
        if (!isInit) {
            return;
        }
    }

    public override void OnStart (bool isInit) {
        if (!isInit) {
            return;
        }

        // Reset and then re-evaluated on the initial start, so the unlock state reflects the
        // current level.
        this._isOpen = false;
        this.UpdateOpenState();
    }

    private void OnPlayerAttributeChanged (PlayerAttributeType type, int value) {
        // After unlocking, further changes are ignored. Before that, only EXP changes trigger a
        // re-check.
        if (this._isOpen) {
            return;
        }

        // 玩家属性改变.

        if (type != PlayerAttributeType.EXP) {
            return;
        }

        this.UpdateOpenState();
    }

    private void UpdateOpenState () {
        // The unlock level comes from the ItemChangeSetting entry with id 1.
        ItemChangeSetting setting = Singleton<ConfigManager>.Instance.ItemChangeSetting.GetConfigById(1);
        GameManager manager = Singleton<GameManager>.Instance;

        this._isOpen = manager.MainPlayer.PlayerInfo.PlayerLevel >= setting.NeedLevel;

        // Only the unlocked state is ever pushed; a level below NeedLevel sends nothing.
        if (this._isOpen) {
            manager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Reactor, true);
        }
    }

    /// <summary>
    /// 获取最大核聚合此书.
    /// </summary>
    public static int GetMaxComposeCount (int itemId) {
        ItemComposeConfig config = Singleton<ConfigManager>.Instance.ItemComposeConfig.GetConfigById(itemId);

        RewardItem[] needItemList = config.SynthesisNeedItem;

        // The result is the minimum, over all ingredients, of owned count divided by the per-unit
        // requirement, using integer division. For example, needing 3 A and 2 B while holding 10 A
        // and 5 B gives 3 and 2, so 2. With no ingredients the result stays 0.
        int result = 0;

        ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;

        for (int i = 0; i < needItemList.Length; i++) {
            int totalCount = itemMgr.GetItemCount(needItemList[i].itemId);
            int canConsumeCount = totalCount / needItemList[i].itemCount;

            if (i == 0) {
                result = canConsumeCount;
            } else {
                result = Mathf.Min(result, canConsumeCount);
            }
        }

        return result;
    }

    public static bool CheckReactor (ReactorType reactorType, int itemId, int count) {
        if (count <= 0) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Reactor item count {0} is invalid!", count));
            }

            return false;
        }

        // Compose requests check every ingredient against its per-unit count times count. Other
        // reactor types only check that count of the item itself is held.
        if (reactorType == ReactorType.COMPOSE) {
            ItemComposeConfig config = Singleton<ConfigManager>.Instance.ItemComposeConfig.GetConfigById(itemId);

            RewardItem[] needItemList = config.SynthesisNeedItem;

            ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;

            bool result = true;

            // An empty ingredient list passes the check.
            for (int i = 0; i < needItemList.Length; i++) {
                // For example, 3 per unit with count 4 needs 12 held.
                int totalCost = needItemList[i].itemCount * count;

                // 数量不匹配.
                if (itemMgr.GetItemCount(needItemList[i].itemId) < totalCost) {
                    result = false;
                    break;
                }
            }

            return result;
        }

        return Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId) >= count;
    }

    private void OnResNuclearFusionMsg (Message message) {
        ResNuclearFusionMessage msg = message as ResNuclearFusionMessage;

        // A non-zero ReturnInfo is a failure; it is only logged in debug builds and no event
        // fires.
        if (msg.ReturnInfo != 0) {
            if (Global.DEBUG) {
                Debug.LogWarning("reactor failed error id: " + msg.ReturnInfo);
            }

            return;
        }

        // 成功.
        if (this.OnReactorRewardEvent != null) {
            // The type arrives as a raw value and is cast back to ReactorType.
            this.OnReactorRewardEvent((ReactorType)msg.Type, msg.ItemInfo);
        }
    }

    /// <summary>
    /// 发出核反应请求.
    /// </summary>
    public bool ReqReactor (ReactorType type, int itemId, int num) {
        // 检测此次请求是否有效.
        if (!CheckReactor(type, itemId, num)) {
            // Nothing is sent when the local check fails.
            return false;
        }

        ReqNuclearFusionMessage message = new ReqNuclearFusionMessage();

        message.ParticleId = itemId;
        message.OperateType = (byte)type;
        message.Num = num;

        Singleton<UnityNetWork>.Instance.SendMessage(message);

        // True means the request was sent, not that it succeeded; the outcome arrives through
        // OnResNuclearFusionMsg.
        return true;
    }
}
