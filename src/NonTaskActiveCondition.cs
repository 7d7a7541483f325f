/*
 * Tracks the task manager's active task list and succeeds while the list is empty or holds only
 * this condition's owner task. The result is recomputed on every active-state change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Set condition to true when only one activeTask left
/// </summary>
public class NonTaskActiveCondition : TaskCondition
{
    public NonTaskActiveCondition() { }

    protected override void OnEnable()
    {
        TaskManager taskMgr = TaskManager.Instance;
        taskMgr.OnTaskActiveStateChangedEvent += OnTaskActiveStateChanged;
        List<Task> curActiveTaskList = taskMgr.CurActiveTaskList;
        int listCount = curActiveTaskList.Count;
        // 此时只剩当前任务没有被激活
        if (listCount == 0 || listCount == 1 && curActiveTaskList[0] == _owner)
        {
            IsSuccess = true;
        }
    }

    private void OnTaskActiveStateChanged(Task task)
    {
        List<Task> curActiveTaskList = TaskManager.Instance.CurActiveTaskList;
        int listCount = curActiveTaskList.Count;
        // 此时只剩当前任务没有被激活
        if (listCount == 0 || listCount == 1 && curActiveTaskList[0] == _owner)
        {
            IsSuccess = true;
        }
        else
        {
            // Unlike OnEnable, the handler also clears the result when any other task is active.
            IsSuccess = false;
        }
    }

    protected override void OnDisable()
    {
        TaskManager.Instance.OnTaskActiveStateChangedEvent -= OnTaskActiveStateChanged;
    }
}
