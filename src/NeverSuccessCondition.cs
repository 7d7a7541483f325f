using UnityEngine;

/// <summary>
/// Never set condition to true
/// </summary>
public class NeverSuccessCondition : TaskCondition
{
    /// <summary>
    /// No overrides, so IsSuccess is never set here and a task using it stays incomplete unless
    /// something else ends it.
    /// </summary>
    public NeverSuccessCondition() { }
}
