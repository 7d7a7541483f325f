/// <summary>
/// Four purchase stages valued 0 to 3, from ProductSearch to Finish.
/// </summary>
public enum ApplePurchaseState
{
    ProductSearch,
    ReadyBuy,
    Buying,
    Finish
}
