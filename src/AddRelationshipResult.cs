/// <summary>
/// Six outcomes of adding a relationship, with Success as zero.
/// </summary>
public enum AddRelationshipResult
{
    Success,
    Self,
    AlreadyExist,
    NoApply,
    ExceedMaxCount,
    InvalidOperation
}
