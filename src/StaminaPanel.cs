/*
 * Keeps a list of stamina slot items in step with the stamina manager. Each opening refreshes
 * every item; while open, a whole-list event refreshes all items, a single-slot event refreshes
 * the items whose _staminaId matches, and a receive-result event maps the error code to a tip. The
 * manager subscriptions are made in Awake and removed in OnDestroy, so they last the panel's
 * lifetime and the handlers themselves ignore events while the panel is closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaminaPanel : MonoBehaviour
{ 
    private OpenClosePanel _selfOpenClose;

    public List<StaminaItem> _staminaItems;

    void Awake()
    {
        // The panel is laid out for four slots; any other count is only logged, and Awake carries
        // on.
        if (_staminaItems.Count != 4)
        { 
            if (Global.DEBUG)
                Debug.LogWarning("StaminaPanel error bind");
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();

        BindEvent();
    }

    void OnDestroy()
    {
        UnBindEvent();
    }

    void OnPanelStartOpen(object param)
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        // Refreshes in list order; each item returns early when it is inactive in the hierarchy.
        for (int i = 0, len = _staminaItems.Count; i < len; i++)
        {
            _staminaItems[i].RefreshUI();
        }
    }



    void OnRefershStaminaList()
    {
        if (!_selfOpenClose.IsOpened)
            return;
        RefreshUI();
    }

    void OnRefreshStamina(int id)
    {
        if (!_selfOpenClose.IsOpened)
            return;
        // Every item with the id is refreshed, so duplicate ids all update and an unknown id
        // changes nothing.
        for (int i = 0, len = _staminaItems.Count; i < len; i++)
        {
            StaminaItem item = _staminaItems[i];
            if (item._staminaId == id)
            {
                item.RefreshUI();               
            }
        }
    }

    void OnReceiveStaminaReslut(int errorId)
    {
        if (!_selfOpenClose.IsOpened)
            return;
        // The int is cast to the message error enum; codes not listed below show no tip.
        MessageError messageError = (MessageError)errorId;
        if (messageError == MessageError.STAMINA_NOT_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159982));
        }
        else if (messageError == MessageError.STAMINA_CONFIG_NOT_FOUND)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159983));
        }
        else if (messageError == MessageError.STAMINA_ALREADY_GET)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159984));
        }
        else if (messageError == MessageError.STAMINA_NOT_IN_TIME)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159985));
        }
        else if (messageError == MessageError.STAMINA_SOUL_NOT_ENOUGH)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159986));
        }
        else if (messageError == MessageError.STAMINA_DEC_SOUL_FAIL)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159987));
        }
    }

    private void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        Singleton<GameManager>.Instance.StaminaManager.OnRefershStaminaListEvent += OnRefershStaminaList;
        Singleton<GameManager>.Instance.StaminaManager.OnRefreshStaminaEvent += OnRefreshStamina;
        Singleton<GameManager>.Instance.StaminaManager.OnReceiveStaminaReslutEvent += OnReceiveStaminaReslut;
    }

    private void UnBindEvent()
    {
        if (_selfOpenClose != null)
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        // Unsubscribing from the manager is skipped when the game manager instance tests false, so
        // no null access happens here during teardown.
        if(Singleton<GameManager>.Instance)
        {
            Singleton<GameManager>.Instance.StaminaManager.OnRefershStaminaListEvent -= OnRefershStaminaList;
            Singleton<GameManager>.Instance.StaminaManager.OnRefreshStaminaEvent -= OnRefreshStamina;
            Singleton<GameManager>.Instance.StaminaManager.OnReceiveStaminaReslutEvent -= OnReceiveStaminaReslut;
        }

    }
}
