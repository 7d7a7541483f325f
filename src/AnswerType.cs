/// <summary>
/// Two answer values: Agree at zero and DisAgree at one.
/// </summary>
public enum AnswerType
{
    Agree,
    DisAgree
}
