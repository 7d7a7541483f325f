public enum ReactorType
{
    Compose,    //合成
    Decompose,   //分解
    COMPOSE = Compose,
}

/// <summary>
/// ComposeAndDecompose marks an item usable in both ReactorType modes.
/// </summary>
public enum ReactorItemType
{
    Compose,    //合成
    Decompose,  //分解
    ComposeAndDecompose,//合成和分解都可以
}
