/// <summary>
/// The values of a chapter or star reward's State (an int on the wire): 1 can be taken, as the
/// chapter items read it.
/// </summary>
public static class ChapterRewardState
{
    public const int CanNotGet = 0;
    public const int CanGet = 1;
    public const int Get = 2;
}
