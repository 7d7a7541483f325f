/*
 * Lets the main player rename themselves at the cost of an item. The item id comes from
 * GlobalSetting entry 1. On open, and whenever that item's inventory entry changes, the panel
 * shows the item icon. Both buttons are enabled only while MainPlayer reports enough of the item.
 * OK sends the typed name through MainPlayer.ReqChangePlayerName. Local validation failures are
 * reported at once through OnChangeNameResult, the same handler the player's
 * OnChangeNameResultEvent calls for results that arrive later.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ChangeNamePanel : MonoBehaviour
{
    #region Serialized variables

    public UIButton randomNameBtn;
    public UIButton okBtn;
    public UIInput nameInput;
    public ItemIconInfo itemIconInfo;

    #endregion

    OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (randomNameBtn == null ||
            okBtn == null ||
            nameInput == null ||
            itemIconInfo == null)
        {
            Debug.LogWarning("ChangeNamePanel bind error");
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The item and main player subscriptions below are removed in OnDestroy.
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        EventDelegate.Add(okBtn.onClick, OnOkClick);
        EventDelegate.Add(randomNameBtn.onClick, OnRandomNameClick);

        var itemMgr = Singleton<GameManager>.Instance.ItemMgr;

        itemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;

        var mainPlayer = Singleton<GameManager>.Instance.MainPlayer;

        mainPlayer.OnChangeNameResultEvent += OnChangeNameResult;
    }

    void OnDestroy()
    {
        var itemMgr = Singleton<GameManager>.Instance.ItemMgr;
        if (itemMgr != null)
        {
            itemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }

        var mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        if (mainPlayer != null)
        {
            mainPlayer.OnChangeNameResultEvent -= OnChangeNameResult;
        }
    }

    void OnOpenStart(object param)
    {
        // The item id is read from config on every open rather than cached.
        GlobalSetting global = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        int itemId = global.ChangeNameItemId;
        UpdatePanel(itemId);
    }

    void OnItemInfoChanged(ItemInfo item, int oldValue)
    {
        GlobalSetting global = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        int itemId = global.ChangeNameItemId;
        // Only changes to the rename item refresh the panel; changes to any other item are
        // ignored.
        if (item.ItemId == itemId)
        {
            UpdatePanel(itemId);
        }
    }

    void UpdatePanel(int itemId)
    {
        itemIconInfo.SetItemEx(itemId, 1, 0);
        // Both buttons follow the same check, so without enough items the player can neither pick
        // a random name nor submit.
        bool hasEnough = MainPlayer.HasEnoughItemToChangeName();
        okBtn.isEnabled = hasEnough;
        randomNameBtn.isEnabled = hasEnough;
    }

    /// <summary>
    /// 随机名字按钮被点击
    /// </summary>
    void OnRandomNameClick()
    {
        RandomNamesConfig random = Singleton<ConfigManager>.Instance.RandomNames;
        if (random == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("RandomNames not loaded!");
            }
            return;
        }
        // Overwrites whatever the player had typed.
        nameInput.value = random.GetRandomName();
    }

    /// <summary>
    /// 确定按钮被点击
    /// </summary>
    void OnOkClick()
    {
        var mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        ChangeNameResult result = mainPlayer.ReqChangePlayerName(nameInput.value);

        // 本地验证不通过
        if (result != ChangeNameResult.Success)
        {
            // A Success result here only means the request passed local checks, and no tip is
            // shown for it yet. The final outcome arrives later through OnChangeNameResultEvent,
            // which calls the same handler.
            OnChangeNameResult(result);
        }
    }

    void OnChangeNameResult(ChangeNameResult result)
    {
        var alertMgr = Singleton<AlertMgr>.Instance;
        // Any result value other than the four listed cases shows no tip.
        switch (result)
        {
            case ChangeNameResult.Success:
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5622));
                break;
            case ChangeNameResult.NameConflicting:
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5623));
                break;
            case ChangeNameResult.NameIllegal:
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5624));
                break;
            case ChangeNameResult.ItemNotEnough:
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5625));
                break;
        }
    }
}
