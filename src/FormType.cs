/// <summary>
/// Only two distinct values exist; Body, Default and Normal all alias Entity (0).
/// </summary>
public enum FormType
{
    Entity = 0,    //实体
    Skeleton,   //骨骼
    Body = Entity,
    Default = Entity,
    Normal = Entity,
}
