/*
 * Shows a row of energy thresholds from StaticBloodMgr in a fixed set of prefab items. Stage reads
 * ActorList and any other type reads Starlist. Items beyond the data count are hidden, and the
 * first item is flagged so it uses its own text.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticBloodEnergyInfo : MonoBehaviour {

    public StaticBloodEnergyItem[] energyItemList;
    public UIGrid energyGrid;

    public GameObject arrow;

    private void Awake()
    {
        if (arrow == null && Global.DEBUG)
        {
            Debug.LogError("StaticBloodEnergy componennt not bind!");
        }
    }

    public void SetData(EnergyType type)
    {
        StaticBloodMgr staticBloodMgr = Singleton<GameManager>.Instance.StaticBloodMgr;

        List<StaticBloodEnergy> dataList = type == EnergyType.Stage ? staticBloodMgr.ActorList : staticBloodMgr.Starlist;
        for (int i = 0; i < energyItemList.Length; ++i)
        {
            StaticBloodEnergyItem item = energyItemList[i];

            if (i < dataList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetData(dataList[i], type, i == 0);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        energyGrid.Reposition();
        // The arrow appears only when the data exactly fills the items, e.g. 4 entries in 4 items.
        // With 3 entries in 4 items it is hidden.
        arrow.SetActive(dataList.Count == energyItemList.Length);
    }

    public enum EnergyType
    {
        Stage,          //关卡能量
        ActorCount,     //角色数量
    }
}
