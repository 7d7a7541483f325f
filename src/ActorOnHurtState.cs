public enum ActorOnHurtState
{
    /// <summary>
    /// Bit values 1, 2 and 4, so states can be combined as a mask.
    /// </summary>
    Stand = 1 << 0,     //站立受击
    Floating = 1 << 1,  //浮空
    FallDown = 1 << 2   //倒地
}
