/*
 * One entry in the main character list. UpdateData stores the character's data and shows its
 * portrait, greyed out with a lock sign when the character is not active. UpdateHit shows the
 * training hint under several conditions. Clicking the entry opens the linked detail panel for the
 * character.
 */
using UnityEngine;

public class RoleSchemaPortraitItem : MonoBehaviour
{
    public OpenClosePanel _portraitItemDetail;
    public RoleSchemaAttributesDetail _roleSchemaAttributesDetail;
    public UISprite _portrait;
    public GameObject _hit;
    public GameObject _unlockSign;
    private RoleSchemaData _data;
    private void Awake()
    {
        if(_portrait == null || _hit == null || _unlockSign == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("RoleSchemaPortraitItem bind error");
            return;
        }
        UIEventListener.Get(gameObject).onClick = OnItemClick;
    }

    private void OnItemClick(GameObject go)
    {
        _portraitItemDetail.Open(false, _data.CharId);
    }

    public void UpdateData(RoleSchemaData data)
    {
        _data = data;
        UpdateHit();
        // isActive 0 marks a character that is not active; this shows the lock sign and greys out
        // the portrait.
        bool isUnlock = _data.Info.isActive == 0;
        _unlockSign.SetActive(isUnlock);
        
        int porId;
        // A current portrait id of 0 means none has been chosen, so the character id itself is
        // used as the portrait id.
        if(_data.Info.curPorId == 0)
        {
            porId = _data.CharId;
        }
        else
        {
            porId = _data.Info.curPorId;
        }
        _portrait.CustomMaterial = isUnlock ? Singleton<UIManager>.Instance.desaturateMaterial : null;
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
            _portrait.gameObject.SetActive(false);
        } 
    }

    public void UpdateHit()
    {
        // UpdateHit does nothing before the first UpdateData, because the timer refresh may reach
        // items that have no data yet.
        if(_data == null)
            return;
        // The daily contact limit comes from the settings row with id 1. For example, a limit of 3
        // with 3 contacts already used leaves 0, so the hint is hidden.
        int maxContactTimes = Singleton<ConfigManager>.Instance.RoleSchemaSetting.FindConfigById(1).ContactTimes;
        int remainCount = maxContactTimes - _data.Info.dailyContactTimes;
        _hit.SetActive(_data.IsHaveEnoughCost && _data.Info.trainCountDown <= 0 && _data.Info.isActive == 1 && remainCount > 0);
    }
}
