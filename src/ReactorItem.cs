/*
 * One selectable item cell in the reactor list. SetItem stores the id and shows the item with its
 * owned count, UpdateItemCount re-reads the count for the stored id, and OnSelectItem passes the
 * id to ReactorPanel.
 */
using UnityEngine;

//  桓雄选择物品标签
public class ReactorItem : MonoBehaviour
{
    //bind数据
    public ItemIconInfo itemInfo;
    public ReactorPanel reactorPanel;
    
    //内部数据
    int _itemId;


    //接口
    void Awake()
    {
        if (itemInfo == null || reactorPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("ReactorItem bind error");
            return;
        }
    }

    //选择此建造物品
    public void OnSelectItem()
    {
        reactorPanel.OnSelectItem(_itemId);
    }

    //设置物品
    public void SetItem(int itemId)
    {
        _itemId = itemId;

        int num = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(_itemId);
        itemInfo.SetItem(itemId, num);
    }

    //更新物品数量
    public void UpdateItemCount()
    {
        int num = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(_itemId);
        itemInfo.SetItem(_itemId, num);
    }

    //外部属性
    public int ItemId { get { return _itemId; } }
}
