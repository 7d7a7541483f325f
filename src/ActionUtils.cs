/*
 * Finds a PlayMakerFSM component on a GameObject by its FsmName.
 */
using System;
using UnityEngine;

public class ActionUtils 
{
    public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
    {
        // With a non-empty name, returns the first component whose FsmName matches, or null if
        // none does. With a null or empty name, returns the first PlayMakerFSM on the object,
        // whatever its name.
        if (System.String.IsNullOrEmpty(fsmName) == false)
        {
            PlayMakerFSM[] fsms = go.GetComponents<PlayMakerFSM>();
            for (int ii = 0; ii < fsms.Length; ii++)
            {
                if (fsms[ii].FsmName == fsmName)
                {
                    return fsms[ii];
                }
            }

            return null;
        }
        else
        {
            return go.GetComponent<PlayMakerFSM>();
        }   
    }

}
