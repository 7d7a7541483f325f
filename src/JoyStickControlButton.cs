/*
 * Forwards presses of one on-screen button to the JoyStickController, choosing ButtonAttack or
 * Defend by actionType; any other action type is ignored.
 */
using UnityEngine;

public class JoyStickControlButton : MonoBehaviour
{
    public PlayerActionType actionType;
    public JoyStickController controller;

    void Awake()
    {
        if (controller == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("JoyStickControllButton bind error");
            }

            return;
        }
    }

    /// <summary>
    /// isPress is true on press and false on release, so the controller gets both edges and can
    /// hold or stop the action.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (actionType == PlayerActionType.Attack)
        {
            controller.ButtonAttack(isPress);
        }
        else if (actionType == PlayerActionType.Defend)
        {
            controller.Defend(isPress);
        }
    }
}
