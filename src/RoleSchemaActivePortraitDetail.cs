/*
 * Confirmation panel for activating one character's portrait, opened with the character id as its
 * argument. On open it shows the portrait, subscribes to the manager's activation-result event,
 * and closes at once if the character is already active. The sure button sends the activation
 * request, and a tip appears when the manager refuses it locally. A result that arrives while the
 * panel is open shows a yes panel whose confirmation closes this panel. The manager subscription
 * is removed when closing finishes, and the panel's own handlers are removed on destroy.
 */
using UnityEngine;

public class RoleSchemaActivePortraitDetail:MonoBehaviour
{
    private OpenClosePanel _selfCloseOpen;
    public PortraitController _portraitController;
    public UIButton _sureBtn;

    private int _charId;

    private void Awake()
    {
        if (_portraitController == null || _sureBtn==null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RoleSchemaActivePortraitDetail bind error");
            }
            return;
        }
        _selfCloseOpen = GetComponent<OpenClosePanel>();
        _selfCloseOpen.OnOpenStartEvent += OnOpenStart;
        _selfCloseOpen.OnCloseFinishedEvent += OnCloseStart;

        EventDelegate.Add(_sureBtn.onClick, OnSureClick);

        // A click anywhere on the panel's own object closes it.
        UIEventListener.Get(gameObject).onClick = OnPanelClick;
    }

    private void OnOpenStart(object arg1)
    {
        // The open argument must be a boxed int; any other type makes this cast throw.
        _charId = (int)arg1;  
        _portraitController.SetPortraitByCharacterId(_charId);

        // Added on every open and removed in OnCloseStart, which is bound to the close-finished
        // event, so each open-close cycle holds one subscription.
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRoleSchemaActiveEvent += OnRoleSchemaActiveReslut;
        RefreshUI();
    }

    public void RefreshUI()
    {
        RoleSchemaData data = Singleton<GameManager>.Instance.RoleSchemaMgr.GetRoleSchemaDataById(_charId);
        // An already active character has nothing to confirm, so the panel closes right away.
        if (data.Info.isActive==1)
        {
            _selfCloseOpen.Close();
        }
    }

    private void OnCloseStart()
    {
        Singleton<GameManager>.Instance.RoleSchemaMgr.OnRoleSchemaActiveEvent -= OnRoleSchemaActiveReslut;
    }

    private void OnPanelClick(GameObject go)
    {       
        _selfCloseOpen.Close();
    }

    private void OnSureClick()
    {
        // A false return means the request was refused locally, and no result event should be
        // expected for it.
        bool isCanActive=Singleton<GameManager>.Instance.RoleSchemaMgr.ReqRoleSchemaActiveMessage(_charId);
        if (!isCanActive)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159918));
        }
    }

    private void OnRoleSchemaActiveReslut(bool isSuccess)
    {
        // Results that arrive after the panel has closed are ignored.
        if (!_selfCloseOpen.IsOpened)
        {
            return;
        }

        if (isSuccess)
        {
            //159919	活化成功
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159919), ClosePanel);
        }
        else
        {
            //159920	活化材料不足
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159920), ClosePanel);
        }       
    }

    private void ClosePanel(bool b)
    {
        _selfCloseOpen.Close();
    }

    private void OnDestroy()
    {
        if (_selfCloseOpen)
        {
            _selfCloseOpen.OnOpenStartEvent -= OnOpenStart;
            _selfCloseOpen.OnCloseFinishedEvent -= OnCloseStart;
        }      
    }

}
