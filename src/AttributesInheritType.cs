public enum AttributesInheritType
{
    /// <summary>
    /// UseSelf is 0, so an unset mode uses the actor's own values.
    /// </summary>
    UseSelf,    //直接使用自己的属性值
    UseParent,   //直接使用主角的属性值
    Add,         //父角色属性值 + 自己的属性值为最终属性值(可指定父角色与自己的修正比例)
}
