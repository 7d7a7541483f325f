/*
 * Draws one meridian node for a given id: its localized name and one of three looks picked from
 * MeridiansMgr's active state. Active nodes show the active mark and the line, nodes about to
 * activate get WillActiveItem data and the line, and inactive nodes hide all three.
 */
using UnityEngine;

public class MeridiansButtonItem:MonoBehaviour {
    public WillActiveItem _willActiveGo;
    public GameObject _active;
    public UILabel _nameLbl;
    public GameObject _line;

    private void Awake(){
        if (_willActiveGo == null || _active == null || _nameLbl == null || _line == null){
            if(Global.DEBUG){
                Debug.LogWarning("MeridiansButtonItem bind error!");
            }
            // Only logs; RefreshUI still uses the fields afterwards.
            return;
        }
    }

    public void RefreshUI(int curId){
        MeridiansData data = GameManager.Instance.MeridiansMgr.GetDataById(curId);
        _nameLbl.text = LanUtil.GetLanStr(data.Config.Name);
        // Any other state value leaves the objects as they were.
        switch(data.ActiveState){
            case MeridiansActiveState.ACTIVE:
                _active.SetActive(true);
                _willActiveGo.SetAvctive(false);
                _line.SetActive(true);
                break;
            case MeridiansActiveState.WILL_ACTIVE:
                _willActiveGo.SetData(curId);
                _active.SetActive(false);
                _line.SetActive(true);
                break;
            case MeridiansActiveState.NOT_ACTIVE:
                _willActiveGo.SetAvctive(false);
                _active.SetActive(false);
                _line.SetActive(false);
                break;
        }
    }
}
