/// <summary>
/// Result codes the server puts in a reply's result or in an error event. They are int constants
/// because replies keep them as plain ints and some callers compare without a cast. Success is 1,
/// as the memory-road replies document (0 failure, 1 success).
/// </summary>
public static class ErrorCode
{
    public const int Success = 1;
    public const int YbNotEnough = 2;
    public const int ExceedMaxGiveGangBagNum = 3;
    public const int CommonErrorGetBag = 4;
    public const int GangBagGetBadly = 5;
    public const int GangBagGetFull = 6;
    public const int OpenLimitTime = 7;
}
