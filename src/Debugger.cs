/*
 * Wraps Unity's Debug logging behind global switches. Log checks Global.LOG, warnings and errors
 * check Global.DEBUG, and LogTask discards its message.
 */
using UnityEngine;

public static class Debugger
{
    public static void Log(object message)
    {
        if (Global.LOG)
        {
           Debug.Log(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (Global.DEBUG)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message)
    {
        if (Global.DEBUG)
        {
            Debug.LogError(message);
        }
    }

    public static void LogTask(object message)
    {
    }

}
