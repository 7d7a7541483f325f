/*
 * Shows the attribute gain and the item cost for meridian node curId. SetData reads the node's
 * configured bonus, applies Sub with the manager's CurAddtionAttri, and prints one remaining
 * nonzero attribute. It then lists the consumed items from the config one id lower through
 * MeridiansPanel.SetConsum and makes the object visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class WillActiveItem:MonoBehaviour {
    public UILabel _attriLbl;
    public UIGrid _grid;
    public Transform _parent;
    public ItemIconInfo _temp;
    List<ItemIconInfo> _cacheList = new List<ItemIconInfo>();
	// Use this for initialization
	void Awake () {
        if (_attriLbl == null || _grid == null || _parent == null|| _temp==null) {
            if (Global.DEBUG) {
                Debug.LogWarning("WillActiveItem bind error!");
            }
            return;
        }
	}

    public void SetData(int curId) {
        MeridiansData currentMeriData = Singleton<GameManager>.Instance.MeridiansMgr.GetDataById(curId);
        // Only the six bonus fields are copied into a fresh object, so the Sub below works on a
        // copy rather than on the config.
        CharacterAttributesMin currentCot = new CharacterAttributesMin();
        currentCot.atk = currentMeriData.Config.Addattribute.atk;
        currentCot.def = currentMeriData.Config.Addattribute.def;
        currentCot.crit =currentMeriData.Config.Addattribute.crit;
        currentCot.hp = currentMeriData.Config.Addattribute.hp;
        currentCot.mp = currentMeriData.Config.Addattribute.mp;
        currentCot.sta = currentMeriData.Config.Addattribute.sta;
        currentCot.Sub(Singleton<GameManager>.Instance.MeridiansMgr.CurAddtionAttri);

        // The first nonzero field in the order atk, def, crit, hp, sta wins. mp is copied but
        // never shown, and if all five are zero the label keeps its earlier text.
        if (currentCot.atk != 0) {
            _attriLbl.text = string.Format(LanUtil.GetLanStr(100), currentCot.atk);
        } else if (currentCot.def != 0) {
            _attriLbl.text = string.Format(LanUtil.GetLanStr(102), currentCot.def);
        } else if (currentCot.crit != 0){
            _attriLbl.text = string.Format(LanUtil.GetLanStr(105),currentCot.crit);
        } else if (currentCot.hp != 0) {
            _attriLbl.text = string.Format(LanUtil.GetLanStr(106), currentCot.hp);
        } else if (currentCot.sta != 0)
        {
            _attriLbl.text = string.Format(LanUtil.GetLanStr(110), currentCot.sta);
        }

        // The item cost comes from the config for curId-1. _cacheList is a field, so the same
        // list, template and parent are passed on every call.
        MeridiansConfig config = Singleton<ConfigManager>.Instance.MeridiansConfig.GetConfigById(curId-1);
        MeridiansPanel.SetConsum(config.NeedItem,_cacheList,_temp, _parent);

        _grid.enabled = true;
        SetAvctive(true);
    }

    public void SetAvctive(bool v) {
        this.gameObject.SetActive(v);
    }
}
