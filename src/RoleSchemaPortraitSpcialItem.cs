/*
 * One portrait cell in the collection list. UpdateData stores the character id, portrait id and
 * unlocked flag, and draws the strip portrait, greyed and with a lock sign when it is locked.
 * Clicking an unlocked portrait asks the manager to switch to it. The request is sent only when
 * that portrait differs from the character's current one.
 */
using UnityEngine;

public class RoleSchemaPortraitSpcialItem : MonoBehaviour
{
    public UISprite _portrait;
    public GameObject _hit;
    public GameObject _unlockSign;
    private bool _isActive;
    private int _porId;
    private int _charId;

    private void Awake()
    {
        if(_portrait == null || _hit == null || _unlockSign == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("RoleSchemaPortraitSpcialItem bind error");
            return;
        }
        UIEventListener.Get(gameObject).onClick = OnGameClick;
    }

    private void OnGameClick(GameObject go)
    {
        if(_isActive)
        {
            RoleSchemaData schema = GameManager.Instance.RoleSchemaMgr.GetRoleSchemaDataById(_charId);
            // Clicking the portrait already in use sends no request; clicking a locked one does
            // nothing at all.
            if(schema.Info.curPorId != _porId)
                GameManager.Instance.RoleSchemaMgr.ReqRoleSchemaPortraitSwitchMessage(_charId, _porId);
        }
    }

    public void UpdateData(int charId, int porId, bool isActive)
    {
        _isActive = isActive;
        _porId = porId;
        _charId = charId;
        bool isUnlock = !_isActive;
        _unlockSign.SetActive(isUnlock);
        _portrait.CustomMaterial = isUnlock ? Singleton<UIManager>.Instance.desaturateMaterial : null;
        // The hint marker is always hidden in this cell.
        _hit.SetActive(false);
        ResourceConfig config;
        ResourceConfig.Resource resoruce = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitStrip, porId, out config);
        if(resoruce != null)
        {
            _portrait.gameObject.SetActive(true);
            _portrait.atlas = config.IconAtlas;
            _portrait.spriteName = resoruce.iconSprite;
        }
        else
        {
            // When no strip resource exists for this portrait id, the sprite object is hidden so
            // the cell shows no portrait.
            _portrait.gameObject.SetActive(false);
        } 

    }
}
