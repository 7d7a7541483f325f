/*
 * Fills a group of meridian buttons from the data list that starts at a given id, then shows the
 * group.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeridiansItem:MonoBehaviour {
    public List<MeridiansButtonItem> _listItems;

    private void Awake(){
        if (_listItems == null || _listItems.Count == 0){
            if(Global.DEBUG){
                Debug.LogWarning("MeridiansItem bind error!");
            }
            return;
        }
    }

    public void RefreshUI(int startId){
        List<MeridiansData> list = GameManager.Instance.MeridiansMgr.GetDataListByStartId(startId);
        // The first list entry is skipped: entry i+1 goes to button i, so 5 entries fill 4
        // buttons, and an empty list fills none.
        for(int i=0, count=list.Count - 1; i<count; ++i){
            MeridiansData data = list[i + 1];
            MeridiansButtonItem item = _listItems[i];
            item.RefreshUI(data.Id);
        }
        SetActive(true);
    }

    public void SetActive(bool active){
        gameObject.SetActive(active);
    }
}
