public enum ActorEffectUpdateMode
{
    /// <summary>
    /// Add is 0, so an unset mode means add.
    /// </summary>
    Add,        //增加
    Remove      //移除
}
