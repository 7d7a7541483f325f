/// <summary>
/// Only Item is pinned at 0; the rest follow declaration order, so these ids must stay in order.
/// Add new systems at the end, after ExplorationMission, so existing ids keep their numbers.
/// </summary>
public enum IconSystemId
{
    Item = 0,               //物品
    Mail,                   //邮件
    Shop,                   //商城
    Skill,                  //主动技能
    Sign,					//签到
    Achievement,			//成就
	CharacterType,            //女孩
	BigCharacterType,			//大女孩
    DeathPowerButton,			//死神按钮
    GangMemberTitle,            //公会成员头衔
	SpecialTrainingIco,      //特训系统图标
	SpecialTrainingTitle,    //特训左进右出图标
    GangBagType,            //公会红包类型图标
    BigGangBagType,         //公会红包类型大图
    Recharge,               //充值
    Cooking,                //烹饪游戏
    SoulResonance,          //魂之共振
    Unlimit,                //无限模式
    Million,                //百万大奖
    Restrain,               //克制系统
    ExplorationMission,     // 探索任务
}
