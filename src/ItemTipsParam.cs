/* 物品Tip的参数结构
 * 
 * 描述：
 *  - 只包含物品TipPanel需要的用以显示的参数内容，仅仅起数据存储用
 */

public struct ItemTipsParam {
    /* ***********************************  字段  *********************************** */
    public int itemId;              //物品ID
    /// <summary>
    /// Remaining uses of a container item; kept only for display.
    /// </summary>
    public int validity;              //容器物品的剩余次数


    /*  ************************************ 接口 ************************************ */
    /// <summary>
    /// 构造
    /// </summary>
    public ItemTipsParam(int itemId, int validity) {
        this.itemId = itemId;
        this.validity = validity;
    }
}
