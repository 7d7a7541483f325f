/// <summary>
/// New is 0, Readed 1 and ReadAndGetted 2; the default is New.
/// </summary>
public enum MailStatus
{
    New = 0,
    Readed,
    ReadAndGetted,
}
