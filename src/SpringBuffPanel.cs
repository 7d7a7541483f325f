/*
 * Lists HotSpringMgr's spring buffs each time the panel is enabled, in a grid nested inside a
 * UITable. The template item is hidden and serves as the first pooled item. More items are cloned
 * as needed, extra ones are hidden, and the whole grid is hidden when there are no buffs. A custom
 * table sort keeps the grid first, and a timer repositions the table after the grid has laid out.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpringBuffPanel : MonoBehaviour
{
    public UITable buffTable;
    public UIGrid buffGrid;
    public SpringBuffItem templateBuff;
    public float tableRepositionDelay = 0.1f;

    private List<SpringBuffItem> _springBuffList = new List<SpringBuffItem>();
    
    private void Awake()
    {
        if (buffGrid == null || templateBuff == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SpringBuffPanel component not bind!");
            }
        }
        
        // The template stays in the pool at index 0, so it is shown again as soon as at least one
        // buff exists.
        templateBuff.gameObject.SetActive(false);
        _springBuffList.Add(templateBuff);

        buffTable.sorting = UITable.Sorting.Custom;
        buffTable.onCustomSort += SortGrid;
    }

    private void TableReposition()
    {
        buffTable.repositionNow = true;
    }
    
    /// <summary>
    /// Returns -1 whenever left is the grid and 1 otherwise, which moves the grid ahead of the
    /// table's other children.
    /// </summary>
    private int SortGrid(Transform left, Transform right)
    {
        //BUFF放在第一个，以便于使得Table正确排序
        return left == buffGrid.transform ? -1 : 1;
    }
    
    private void OnEnable()
    {
        // Delays the table reposition by tableRepositionDelay in unscaled time, so it runs after
        // the grid has repositioned itself.
        UpdateSpringBuff();
        //当UIGrid中的内容布局完成后，重排UITable
        Singleton<TimerEventMgr>.Instance.Add(
            tableRepositionDelay, TableReposition, 10, TimeType.Unscaled);
    }

    private void UpdateSpringBuff()
    {
        SpringBuffItem item;
        List<BuffInfo> buffInfoList = 
                            GameManager.Instance.HotSpringMgr.SpringBuffList;
        int length = buffInfoList.Count;
        for (int i = 0; i < length; i++)
        {
            BuffInfo buffInfo = buffInfoList[i];
            if (i < _springBuffList.Count)
            {
                item = _springBuffList[i];
            }
            else
            {
                // Clones share the template's parent and scale, so they join the same grid.
                Transform itemTransform = templateBuff.transform;
                item = Instantiate(templateBuff, itemTransform.position, 
                                   itemTransform.rotation) as SpringBuffItem;
                item.transform.parent = itemTransform.parent;
                item.transform.localScale = itemTransform.localScale;
                _springBuffList.Add(item);
            }
            
            item.SetBuff(buffInfo);
            item.gameObject.SetActive(true);
        }

        length = _springBuffList.Count;
        for (int i = buffInfoList.Count; i < length; i++)
        {
            _springBuffList[i].gameObject.SetActive(false);
        }
        
        // An empty buff list hides the whole grid.
        if (buffInfoList.Count == 0)
        {
            buffGrid.gameObject.SetActive(false);
        }
        else
        {
            buffGrid.gameObject.SetActive(true);
            buffGrid.repositionNow = true;
        }
    }
}
