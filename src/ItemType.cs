/// <summary>
/// StaticBlood needs its explicit 8: placed after Stage_Material (2), it would otherwise become 3
/// and duplicate Food.
/// </summary>
public enum ItemType
{
    Normal = 0,
    SoulPiece,
    StageUp,
    Food,
    GirlFashion,
    GirlLink,
	ExceedGrowthNormal,  //超升普通物品
	ExceedGrowthSpecial, //超升特殊物品
	Fashion = GirlFashion,
	Material = Normal,
	Materials = Normal,
	Stage_Material = StageUp,
	StaticBlood = 8,
}
