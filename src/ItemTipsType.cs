/// <summary>
/// None is 0; the members after it number implicitly in declaration order.
/// </summary>
public enum ItemTipsType
{
    None = 0,
    SimpleTips,         //简单提示
    DetailTips,         //详细提示
    SpecialTips,        //魂对战
    GirlItemTips,       //女孩物品
    BagItemTips,        //背包物品
	SimpleRewardListTips,  //简单奖励列表tips
}
