/*
 * Renames the gang. Opening the panel shows the rename item from GangSetting, and the button sends
 * the trimmed input to GangManager.ChangeGangName. Rejections from that call come back as its
 * return value and are shown as tips. The final outcome arrives later through
 * OnGangNameChangeEvent, which closes the panel on success.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangNamePanel : MonoBehaviour
{
    public ItemIconInfo changeNameItem;
    public UIInput gangNameInput;
    public UIButton changeNameBtn;

    private OpenClosePanel _openClose;

    private void Awake()
    {
        if (changeNameItem == null || gangNameInput == null || changeNameBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("GangNamePanel bind error");
            return;
        }

        // Subscriptions happen only when all bindings are present; OnDestroy still unsubscribes,
        // which leaves the event unchanged if nothing was added.
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        Singleton<GameManager>.Instance.GangMgr.OnGangNameChangeEvent += OnGangNameChange;
        EventDelegate.Add(changeNameBtn.onClick, OnChangeName);
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangNameChangeEvent -= OnGangNameChange;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        int itemId = Singleton<ConfigManager>.Instance.GangSetting.GangNameChangeItemID;
        // Shows the configured rename item with a count of 1.
        changeNameItem.SetItemEx(itemId, 1, 0);
    }

    private void OnChangeName()
    {
        // Trimmed, so surrounding spaces are never part of the name that is sent.
        string gangNewName = gangNameInput.value.Trim();
        ChangeGangNameResult result = Singleton<GameManager>.Instance.GangMgr.ChangeGangName(gangNewName);
        // Results not listed here, such as success, show no tip now and are handled by
        // OnGangNameChange when the event fires.
        if (result == ChangeGangNameResult.EqualCurGangName || result == ChangeGangNameResult.IllegalCharacter)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
        }
        else if (result == ChangeGangNameResult.NameTooShort)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4625));
        }
        else if (result == ChangeGangNameResult.NoChangeItem)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4504));
        }
    }

    private void OnGangNameChange(ChangeGangNameResult result)
    {
        if (result == ChangeGangNameResult.Succeed)
        {
            _openClose.Close();
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4505));
        }
        else if (result == ChangeGangNameResult.IllegalCharacter)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
        }
        else
        {
            // Any other result is only logged in debug builds, and the player gets no tip.
            if (Global.DEBUG)
                Debug.LogWarning("change gangName fail error: " + result);
        }
    }
}
