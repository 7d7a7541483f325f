/*
 * Detail view for one character's portrait setup. It shows the current portrait and lets the
 * player switch between two sub-panels with toggles: the level-up attributes and the collection
 * list. Opening requires an int character id. The id is passed on to whichever sub-panel is shown.
 * The manager's portrait-switch message updates the portrait shown here as it arrives.
 */
using UnityEngine;

public class RoleSchemaDetailPanel : MonoBehaviour
{
    private OpenClosePanel _selfOpenClose;
    public UIToggle _levelUpToggle;
    public UIToggle _celloctToggle;
    public PortraitController _portrait;
    public OpenClosePanel _attributeDetail;
    public OpenClosePanel _celloctDetail;
    private int _charId;

    private void Awake()
    {
        if(_levelUpToggle == null || _celloctToggle == null || _portrait == null || _attributeDetail == null || _celloctDetail == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("RoleSchemaDetailPanel bind error");
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
        BindEvent();
    }

    private void OnOpenStart(object arg1)
    {
        _charId = (int)arg1;
        RefreshUI();
        RoleSchemaData data = GameManager.Instance.RoleSchemaMgr.GetRoleSchemaDataById(_charId);
        // A character that is not active always gets the attribute view, whatever the toggles say.
        // Otherwise the level-up toggle decides which sub-panel opens.
        if(data.Info.isActive == 0)
        {
            _attributeDetail.Open(false, _charId);
            _celloctDetail.Close(false);
        }
        else if(_levelUpToggle.value)
        {
            _attributeDetail.Open(false, _charId);
            _celloctDetail.Close(false);
        }
        else
        {
            _attributeDetail.Close();
            _celloctDetail.Open(false, _charId);
        }
    }

    public void RefreshUI()
    {
        RoleSchemaData data = GameManager.Instance.RoleSchemaMgr.GetRoleSchemaDataById(_charId);
        // A current portrait id of 0 means none has been chosen, so the character's default
        // portrait is looked up by character id.
        if(data.Info.curPorId == 0)
        {
            _portrait.SetPortraitByCharacterId(data.CharId, 0, false);
        }
        else
        {
            _portrait.SetPortraitById(data.Info.curPorId, false);
        }
    }

    private void OnLevelUpBtnClick()
    {
        // onChange fires both when a toggle turns on and when it turns off. This check acts only
        // on the toggle that just became on, and only while this panel is open.
        if(!_selfOpenClose.IsOpened || !UIToggle.current.value)
            return;
        _attributeDetail.Open(false, _charId);
        _celloctDetail.Close(false);
    }

    private void OnCelloctBtnClick()
    {
        if(!_selfOpenClose.IsOpened || !UIToggle.current.value)
            return;
        _attributeDetail.Close();
        _celloctDetail.Open(false, _charId);
    }

    private void OnResRoleSchemaPortraitSwitchMessage(int portId)
    {
        _portrait.SetPortraitById(portId, false);
    }

    private void BindEvent()
    {
        EventDelegate.Add(_levelUpToggle.onChange, OnLevelUpBtnClick);
        EventDelegate.Add(_celloctToggle.onChange, OnCelloctBtnClick);
        GameManager.Instance.RoleSchemaMgr.OnResRoleSchemaPortraitSwitchMessageEvent += OnResRoleSchemaPortraitSwitchMessage;
    }

    private void UnBindEvent()
    {
        if(_selfOpenClose)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
        }
        // This removes the manager subscription added in BindEvent, so the manager keeps no
        // reference to the destroyed panel.
        GameManager.Instance.RoleSchemaMgr.OnResRoleSchemaPortraitSwitchMessageEvent -= OnResRoleSchemaPortraitSwitchMessage;
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }
}
