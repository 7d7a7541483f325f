/*
 * Runs the deactive delegate list when the main scene's player issues a Run command and the
 * activate list for any other command. It subscribes in Start and unsubscribes in OnDestroy if the
 * scene manager still exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSceneTrigger : MonoBehaviour
{
    public List<EventDelegate> deactive = new List<EventDelegate>();
    public List<EventDelegate> activate = new List<EventDelegate>();


    void Start()
    {
        SceneSingleton<MainSceneManager>.Instance.OnPlayerDoCommandEvent += OnPlayerDoCommand;
    }

    void OnPlayerDoCommand(PlayerCommandType commandType)
    {
        if (commandType == PlayerCommandType.Run)
        {
            EventDelegate.Execute(deactive);
        }
        else
        {
            EventDelegate.Execute(activate);
        }
    }

    void OnDestroy()
    {
        MainSceneManager mgr = SceneSingleton<MainSceneManager>.Instance;
        if (mgr != null)
        {
            mgr.OnPlayerDoCommandEvent -= OnPlayerDoCommand;
        }
    }
}
