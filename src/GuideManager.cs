/*
 * A data-driven guide task tree: TaskManager deserializes the main Task list from the GuideConfig
 * JSON, force-finishes the ids the game manager reports, and starts the rest. A started Task waits
 * until its precondition task is recorded as finished, then enables its condition actions. Once
 * all of them succeed, after an optional unscaled delay and if the manager allows it, the task
 * becomes active: it enables its actions, starts its subtasks and enables its success conditions.
 * Every IsSuccess change calls back into the owning task, which re-checks its conditions or its
 * completion. The manager keeps the finished-id set and the active list and raises finish and
 * active-state events; every started task listens to them for preconditions, subtask completion
 * and retried activation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

public class Task: IDestroy
{
    /// <summary>
    /// Bit flags packed into MiscFlags. CanSkip lets a parent finish while this subtask is
    /// unfinished, ForceSync makes the manager report the finish to the game manager's TaskMgr when
    /// notSync is false, and NonExclusive lets a main task be active beside others.
    /// </summary>
    public enum MiscFlag
    {
        CanSkip = 0x00000001,
        ForceSync = 0x00000002,
        NonExclusive = 0x00000004,
    }

    [JsonIgnore] public bool IsNonExclusive { get { return ((_miscFlags & (int)MiscFlag.NonExclusive) != 0); } }
    [JsonIgnore] public bool IsStart { get { return _isStart; } }
    [JsonIgnore] public bool IsEnabled { get { return _isEnabled; } }
    [JsonIgnore] public bool IsMeetCondition { get { return _isMeetCondition; } }
    [JsonIgnore] public bool IsActive { get { return _isActive; } }
    [JsonIgnore] public bool IsFinished { get { return _isFinished; } }
    [JsonIgnore] public bool CanSkip { get { return ((_miscFlags & (int)MiscFlag.CanSkip) != 0); } }
    [JsonIgnore] public bool ForceSync { get { return ((_miscFlags & (int)MiscFlag.ForceSync) != 0); } }
    /// <summary>
    /// True when there is no precondition (id 0) or the manager has recorded that id as finished.
    /// </summary>
    [JsonIgnore] public bool IsMeetPrecondition { get { return _preconditionId == 0 || Singleton<TaskManager>.Instance.IsTaskFinished(_preconditionId); } }


    
    
    private int _id;
    public int Id { get { return _id; } set { _id = value; }}

    private int _preconditionId;
    public int PreconditionId { get { return _preconditionId; } set { _preconditionId = value; }}

    private float _delay;
    public float Delay { get { return _delay; } set { _delay = value; }}

    private int _miscFlags;
    public int MiscFlags { get { return _miscFlags; } set { _miscFlags = value; }}


    bool _isStart;
    bool _isEnabled;
    bool _isMeetCondition;
    bool _isActive;
    /// <summary>
    /// _isActionFinished and _isSubTaskFinished cache the stages of CheckIfFinished that have
    /// passed, so later checks skip rescanning them; both reset when the task loses its conditions
    /// or finishes.
    /// </summary>
    bool _isActionFinished;
    bool _isSubTaskFinished;
    bool _isFinished;

    List<TaskAction> _conditions;
    public List<TaskAction> Conditions { get { return _conditions; } set { _conditions = value; } }

    List<TaskAction> _actions;
    public List<TaskAction> Actions { get { return _actions; } set { _actions = value; } }

    List<TaskAction> _successConditions;
    public List<TaskAction> SuccessConditions { get { return _successConditions; } set { _successConditions = value; } }

    List<Task> _subTasks;
    public List<Task> SubTasks { get { return _subTasks; } set { _subTasks = value; } }

    Task _parentTask;
    [JsonIgnore]
    public Task ParentTask { get { return _parentTask; } }

    /// <summary>
    /// Pending timer that runs OnMeetCondition once _delay has elapsed; it is cancelled when the
    /// task disables or activates.
    /// </summary>
    TimerEvent _delayTimer;

    public Task()
    {
    }

    public Task(int id, int preconditionId, float delay, int miscFlags, List<TaskAction> conditions, List<TaskAction> actions, List<TaskAction> successConditions, List<Task> subTasks)
    {
        _id = id;
        _preconditionId = preconditionId;
        _delay = delay;
        _miscFlags = miscFlags;

        _conditions = conditions;
        _actions = actions;
        _successConditions = successConditions;
        _subTasks = subTasks;
    }

    /// <summary>
    /// Only unsubscribes from the manager events; it neither stops nor disables the task.
    /// </summary>
    public void Destroy()
    {
        if (_isStart)
        {
            TaskManager manager = Singleton<TaskManager>.Instance;
            manager.OnTaskFinishedEvent -= OnTaskFinished;
            manager.OnTaskActiveStateChangedEvent -= OnTaskActiveStateChanged;
        }
    }

    /// <summary>
    /// Subscribes before calling Enable, so a task whose precondition is not met yet still hears
    /// when that task finishes. A repeated call returns early, so it cannot re-parent a running
    /// task.
    /// </summary>
    public void Start(Task parent = null)
    {
        if (_isStart)
            return;

        _isStart = true;
        _parentTask = parent;
        _isFinished = false;

        TaskManager manager = Singleton<TaskManager>.Instance;
        manager.OnTaskFinishedEvent += OnTaskFinished;
        manager.OnTaskActiveStateChangedEvent += OnTaskActiveStateChanged;

        Debugger.LogTask("!!Task " + _id + " start!");

        Enable();
    }

    /// <summary>
    /// OnTaskStop removes this id from the finished set, so a stopped task no longer satisfies
    /// other tasks' preconditions.
    /// </summary>
    public void Stop()
    {
        if (!_isStart)
            return;

        _isStart = false;
        _parentTask = null;

        TaskManager manager = Singleton<TaskManager>.Instance;
        manager.OnTaskFinishedEvent -= OnTaskFinished;
        manager.OnTaskActiveStateChangedEvent -= OnTaskActiveStateChanged;

        Disable();

        Singleton<TaskManager>.Instance.OnTaskStop(this);
        Debugger.LogTask("!!Task " + _id + " stoped!");
    }

    /// <summary>
    /// With forceFinish, a task that has already finished runs the whole sequence again. Subtasks
    /// get notSync true, so a subtask is synced only if it is also a main task.
    /// </summary>
    public void Finish(bool forceFinish = false, bool notSync = false)
    {
        if (_isFinished && !forceFinish)
            return;

        // Stop runs first and clears this id from the finished set, which lets the OnTaskFinished
        // call below record it again.
        Stop();

        FinishSubTask(forceFinish);

        _isFinished = true;

        Singleton<TaskManager>.Instance.OnTaskFinished(this, notSync);
        Debugger.LogTask("!!Force finish Task " + _id + "!");
    }

    void FinishSubTask(bool forceFinish = false)
    {
        if (_subTasks == null)
            return;

        for (int i = 0; i < _subTasks.Count; ++i)
            _subTasks[i].Finish(forceFinish, true);
    }

    /// <summary>
    /// If this task is still waiting and the finished task is its precondition, Enable is retried;
    /// if it is one of this task's subtasks, completion is re-checked instead.
    /// </summary>
    void OnTaskFinished(Task task)
    {
        if (!_isStart || _isFinished)
            return;

        if (!_isEnabled && _preconditionId == task.Id)
        {
            Enable();
        }
        else if (IsSubTask(task))
        {
            // Check if this task is finished.     
            CheckIfFinished();
        }
    }

    public bool IsSubTask(Task task)
    {
        if (_subTasks != null && _subTasks.Contains(task))
            return true;
        return false;
    }

    /// <summary>
    /// Any main task leaving the active list gives this task another try at activation. That covers
    /// a task whose conditions were met while an exclusive task held the slot; OnMeetCondition
    /// returns early unless the conditions are met.
    /// </summary>
    void OnTaskActiveStateChanged(Task task)
    {
        if (!_isStart || _isFinished)
            return;

        if (!task.IsActive)
            OnMeetCondition();
    }

    /// <summary>
    /// Without its precondition the task stays disabled; OnTaskFinished calls Enable again when
    /// that task finishes.
    /// </summary>
    void Enable()
    {
        if (!IsMeetPrecondition)
            return;

        _isEnabled = true;

        Debugger.LogTask("!!Task " + _id + " enabled!");

        EnableCondition();
        CheckIfMeetCondition();
    }

    /// <summary>
    /// Conditions are disabled and the met flag is cleared before OnUnmetCondition tears down the
    /// actions, subtasks and active state; a pending delay timer is cancelled last.
    /// </summary>
    void Disable()
    {
        if (!_isEnabled)
            return;

        _isEnabled = false;

        DisableCondition();
        _isMeetCondition = false;

        OnUnmetCondition();

        if (_delayTimer != null)
        {
            _delayTimer.Cancel();
            _delayTimer = null;
        }
        Debugger.LogTask("!!Task " + _id + " disabled!");
    }

    void EnableCondition()
    {
        if (_conditions == null)
            return;

        for (int i = 0; i < _conditions.Count; ++i)
            _conditions[i].Enable(this);
    }

    void DisableCondition()
    {
        if (_conditions == null)
            return;

        for (int i = 0; i < _conditions.Count; ++i)
            _conditions[i].Disable();
    }

    void EnableSuccessCondition()
    {
        if (_successConditions == null)
            return;

        for (int i = 0; i < _successConditions.Count; ++i)
            _successConditions[i].Enable(this);
    }

    void DisableSuccessCondition()
    {
        if (_successConditions == null)
            return;

        for (int i = 0; i < _successConditions.Count; ++i)
            _successConditions[i].Disable();
    }

    void EnableAction()
    {
        if (_actions == null)
            return;

        for (int i = 0; i < _actions.Count; ++i)
            _actions[i].Enable(this);
    }

    void DisableAction()
    {
        if (_actions == null)
            return;

        for (int i = 0; i < _actions.Count; ++i)
            _actions[i].Disable();
    }

    void StartSubTask()
    {
        if (_subTasks == null)
            return;

        for (int i = 0; i < _subTasks.Count; ++i)
            _subTasks[i].Start(this);
    }

    void StopSubTask()
    {
        if (_subTasks == null)
            return;

        for (int i = 0; i < _subTasks.Count; ++i)
            _subTasks[i].Stop();
    }

    /// <summary>
    /// All conditions must succeed, and a null or empty list counts as met. Only a change of the
    /// met state does anything. For example, with a nonzero _delay activation waits for the timer,
    /// and because OnMeetCondition re-reads _isMeetCondition, a condition that fails in the
    /// meantime prevents activation.
    /// </summary>
    void CheckIfMeetCondition()
    {
        bool isMeet = true;

        if (_conditions != null)
        {
            for (int i = 0; i < _conditions.Count; ++i)
            {
                if (!_conditions[i].IsSuccess)
                {
                    isMeet = false;
                    break;
                }
            }
        }

        if (_isMeetCondition == isMeet)
            return;

        _isMeetCondition = isMeet;
        Debugger.LogTask("!!Task " + _id + " meet condition changed " + _isMeetCondition + "!");

        if (_isMeetCondition)
        {
            if (_delay > 0)
                _delayTimer = Singleton<TimerEventMgr>.Instance.Add(_delay, OnMeetCondition, TimeType.Unscaled);
            else
                OnMeetCondition();
        }
        else
            OnUnmetCondition();
    }

    /// <summary>
    /// Three stages run in order and each runs only if the previous one passed: all actions
    /// succeeded, then every subtask is finished or CanSkip, then all success conditions succeed.
    /// The first two are cached once passed; success conditions are re-read on every call.
    /// </summary>
    void CheckIfFinished()
    {
        bool isFinished = true;

        // Check all actions are finished.
        if (!_isActionFinished && _actions != null)
        {
            for (int i = 0; i < _actions.Count; ++i)
            {
                if (!_actions[i].IsSuccess)
                {
                    isFinished = false;
                    break;
                }
            }
            _isActionFinished = isFinished;

            if (_isActionFinished)
                Debugger.LogTask("!!Task " + _id + " all actions finished.");
        }

        // Check all sub-tasks are finished.   
        if (isFinished)
        {
            if (!_isSubTaskFinished && _subTasks != null)
            {
                for (int i = 0; i < _subTasks.Count; ++i)
                {
                    Task subTask = _subTasks[i];
                    if (!subTask.IsFinished && !subTask.CanSkip)
                    {
                        isFinished = false;
                        break;
                    }
                }
            }
            // Also set when _subTasks is null or the stage was already cached, leaving it true in
            // both cases.
            _isSubTaskFinished = isFinished;

            if (_isSubTaskFinished)
                Debugger.LogTask("!!Task " + _id + " all sub task finished.");
        }

        // Check all success conditions are meeting.
        if (isFinished && _successConditions != null)
        {
            for (int i = 0; i < _successConditions.Count; ++i)
            {
                if (!_successConditions[i].IsSuccess)
                {
                    isFinished = false;
                    break;
                }
            }

            if (isFinished)
                Debugger.LogTask("!!Task " + _id + " met all success conditions.");
        }

        if (isFinished)
        {
            OnFinished();
        }
    }

    /// <summary>
    /// Reached directly, from the delay timer and from other tasks deactivating, so it cancels any
    /// pending timer and then rechecks the met and active state before asking the manager for
    /// permission.
    /// </summary>
    void OnMeetCondition()
    {
        if (_delayTimer != null)
        {
            _delayTimer.Cancel();
            _delayTimer = null;
        }

        if (!_isMeetCondition)
            return;

        if (_isActive)
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Task " + _id + " is already active!");
            return;
        }

        TaskManager manager = Singleton<TaskManager>.Instance;
        if (!manager.IsTaskCanActive(this))
            return;

        _isActive = true;
        manager.OnTaskActive(this);

        // Order of activation: actions first, then subtasks are started with this task as parent,
        // then success conditions.
        EnableAction();
        StartSubTask();
        EnableSuccessCondition();
    }

    /// <summary>
    /// Also runs when the task never became active; the disable and stop calls then return early.
    /// It clears the cached stages so the next activation checks everything again.
    /// </summary>
    void OnUnmetCondition()
    {
        if (_isActive)
        {
            _isActive = false;
            Singleton<TaskManager>.Instance.OnTaskDeactive(this);
        }

        DisableAction();
        DisableSuccessCondition();
        StopSubTask();

        _isActionFinished = false;
        _isSubTaskFinished = false;
    }

    /// <summary>
    /// _isFinished is set before notifying the manager, so this task's own OnTaskFinished handler
    /// returns early. The task stays started and subscribed, and OnTaskDeactive then removes a main
    /// task from the active list and raises the active-state event.
    /// </summary>
    void OnFinished()
    {
        _isMeetCondition = false;
        _isActive = false;

        DisableCondition();
        DisableAction();
        DisableSuccessCondition();
        FinishSubTask();

        _isActionFinished = false;
        _isSubTaskFinished = false;

        _isFinished = true;

        Debugger.LogTask("!!Task " + _id + " finished!");

        TaskManager manager = Singleton<TaskManager>.Instance;
        manager.OnTaskFinished(this);

        _isActive = false;
        manager.OnTaskDeactive(this);
    }

    /// <summary>
    /// A change on a condition re-evaluates the met state in either direction; for actions and
    /// success conditions only a change to success triggers a completion check, since a drop to
    /// false cannot complete the task.
    /// </summary>
    public void OnActionSuccessChanged(TaskAction action)
    {
        if (_isFinished)
            return;

        if (_conditions != null && _conditions.Contains(action))
            CheckIfMeetCondition();
        else if (action.IsSuccess)
            CheckIfFinished();
    }
}

/// <summary>
/// Base for conditions, actions and success conditions alike; a task enables it with itself as
/// owner, and the subclass reports progress through IsSuccess.
/// </summary>
public abstract class TaskAction
{
    protected Task _owner;

    private bool _isEnabled;

    private bool _isSuccess;
    [JsonIgnore]
    public bool IsSuccess
    {
        get { return _isSuccess; }
        set
        {
			// While disabled _owner is null, so changes are dropped here before they could reach
			// the owner.
			if (!_isEnabled)
			{
				if (Global.DEBUG) 
					UnityEngine.Debug.LogWarning("!!Action " + GetType() + " was disabled, ignore change success state.");
                return;
			}

            if (_isSuccess == value)
                return;

            _isSuccess = value;
            Debugger.LogTask("!!Task " + _owner.Id + " action " + GetType() + " success " + _isSuccess);
            _owner.OnActionSuccessChanged(this);
        }
    }

    public TaskAction()
    {
    }

    /// <summary>
    /// _isEnabled and _owner are set before OnEnable so a subclass can set IsSuccess inside it; the
    /// reset to false does not notify the owner.
    /// </summary>
    public void Enable(Task owner)
    {
        if (_isEnabled)
            return;

        _isEnabled = true;

        _owner = owner;

        _isSuccess = false;

        OnEnable();
    }

    /// <summary>
    /// The owner and success flag are cleared before OnDisable, so an IsSuccess change made inside
    /// OnDisable is ignored.
    /// </summary>
    public void Disable()
    {
        if (!_isEnabled)
            return;
        
        _isEnabled = false;

        _owner = null;

        _isSuccess = false;

        OnDisable();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }
}

public abstract class TaskCondition: TaskAction
{
    private bool _isAlwaysCheck;
    public bool IsAlwaysCheck { get { return _isAlwaysCheck; } set { _isAlwaysCheck = value; } }

    public TaskCondition()
    {
    }

    public TaskCondition(bool isAlwaysCheck)
    {
        _isAlwaysCheck = isAlwaysCheck;
    }
}

/// <summary>
/// Singleton holding the state tasks coordinate through: the main task list, the finished-id set,
/// the active list and the finish and active-state events.
/// </summary>
public class TaskManager : Singleton<TaskManager>
{
    int _asyncTaskId = 0;
    /// <summary>
    /// Nonzero while a background template parse is pending; LoadTemplateCallback clears it from
    /// the async task's callback, hence Interlocked.Exchange.
    /// </summary>
    public int AsyncTaskId { get { return _asyncTaskId; } set { Interlocked.Exchange(ref _asyncTaskId, value); } }

    /// <summary>
    /// Holds main tasks only; subtasks never enter it.
    /// </summary>
    List<Task> _curActiveTaskList = new List<Task>();
    public List<Task> CurActiveTaskList { get { return _curActiveTaskList; } }

    public event Callback<Task> OnTaskFinishedEvent;
    public event Callback<Task> OnTaskActiveStateChangedEvent;

    List<Task> _taskList;
    /// <summary>
    /// Used as a set of finished task ids; the stored value is always 0.
    /// </summary>
    Dictionary<int, int> _finishedTaskDict = new Dictionary<int, int>();

    protected override void Awake()
    {
        base.Awake();

        Singleton<GameManager>.Instance.TaskMgr.TaskInfoReceivedEvent += Init;
    }

    protected override void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.TaskMgr.TaskInfoReceivedEvent -= Init;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Two passes: every listed task is force-finished first, so its id is recorded before any
    /// other task starts. Then each remaining task is stopped and started again, which resets one
    /// left running by an earlier call. Example: with ids {1}, task 2 whose precondition is 1 meets
    /// it at once when started in the second pass and enables.
    /// </summary>
    void Init(List<int> taskIds)
    {
        LoadTemplate();

        // Mark tasks already finished on the server.
        _finishedTaskDict.Clear();
        Task task;
        for (int i = 0; i < _taskList.Count; ++i)
        {
            task = _taskList[i];
            if (taskIds.IndexOf(task.Id) != -1)
                task.Finish(true);
        }

        for (int i = 0; i < _taskList.Count; ++i)
        {
            task = _taskList[i];
            if (taskIds.IndexOf(task.Id) == -1)
            {
                task.Stop();
                task.Start();
            }
        }
    }

    /// <summary>
    /// Linear search over main tasks only; logs a warning and returns null when the id is absent.
    /// </summary>
    public Task GetMainTaskById(int taskId)
    {
        Task task = null;
        for (int i = 0; i < _taskList.Count; i++)
        {
            Task t = _taskList[i];
            if (t.Id == taskId)
            {
                task = t;
                break;
            }
        }
        if(task == null)  UnityEngine.Debug.LogWarning("Can't find task:" + taskId + " in taskList!" );
        return task;
    }

    #region Task status operations.

    public bool IsTaskFinished(int id)
    {
        return _finishedTaskDict.ContainsKey(id);
    }

    public void OnTaskStop(Task task)
    {
        int taskId = task.Id;
        _finishedTaskDict.Remove(taskId);
    }

    /// <summary>
    /// A second finish for an id is ignored. Main tasks always sync, other tasks only with
    /// ForceSync and notSync false. For example, a ForceSync subtask finished through its parent's
    /// FinishSubTask gets notSync true and is not synced.
    /// </summary>
    public void OnTaskFinished(Task task, bool notSync = false)
    {
        int taskId = task.Id;
        if (IsTaskFinished(taskId))
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Task " + taskId + " already finished.");
            return;
        }
        _finishedTaskDict.Add(taskId, 0);

        if ((!notSync && task.ForceSync) || IsMainTask(task))
            Singleton<GameManager>.Instance.TaskMgr.SetTaskFinished(taskId);

        if (OnTaskFinishedEvent != null)
            OnTaskFinishedEvent(task);
    }

    /// <summary>
    /// Ignored for subtasks; a main task is added once and the active-state event is raised.
    /// </summary>
    public void OnTaskActive(Task task)
    {
        if (!IsMainTask(task))
            return;

        if (_curActiveTaskList.Contains(task))
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Task " + task.Id + " is already in the active list!");
            return;
        }

        Debugger.LogTask("!!Task " + task.Id + " active!");

        _curActiveTaskList.Add(task);

        if (OnTaskActiveStateChangedEvent != null)
            OnTaskActiveStateChangedEvent(task);
    }

    public void OnTaskDeactive(Task task)
    {
        if (!IsMainTask(task))
            return;

        if (!_curActiveTaskList.Contains(task))
        {
            UnityEngine.Debug.LogWarning("Task " + task.Id + " is not in the active list!");
            return;
        }

        Debugger.LogTask("!!Task " + task.Id + " deactive!");

        _curActiveTaskList.Remove(task);

        if (OnTaskActiveStateChangedEvent != null)
            OnTaskActiveStateChangedEvent(task);
    }

    /// <summary>
    /// Subtasks need only met conditions. An exclusive main task is refused while any exclusive
    /// task is active. Example: with exclusive task 5 active, exclusive task 7 is refused and a
    /// NonExclusive task is allowed; when 5 deactivates, the event makes 7 retry.
    /// </summary>
    public bool IsTaskCanActive(Task task)
    {
        if (!task.IsMeetCondition)
            return false;

        if (!IsMainTask(task))
            return true;

        if (_curActiveTaskList.Contains(task))
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Task " + task.Id + " is already in the active list!");
            return false;
        }

        if (!task.IsNonExclusive)
        {
            for (int i = 0, count = _curActiveTaskList.Count; i < count; ++i)
            {
                Task activeTask = _curActiveTaskList[i];
                if (!activeTask.IsNonExclusive)
                {
                    if (Global.DEBUG)
                        UnityEngine.Debug.LogWarning("Task " + task.Id + " is failed to active, only one task "
                            + activeTask.Id + " can active at same time!");
                    return false;
                }
            }
        }

        return true;
    }

    #endregion
    /// <summary>
    /// Compares against the top-level list, so _taskList must already be loaded.
    /// </summary>
    bool IsMainTask(Task task)
    {
        return _taskList.IndexOf(task) != -1;
    }

    /// <summary>
    /// TypeNameHandling.Auto lets type names in the JSON choose the concrete TaskAction subclasses
    /// for the abstract-typed lists; a null result becomes an empty list so later loops need no
    /// null check.
    /// </summary>
    void LoadTemplateFromJson(string json)
    {
        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        _taskList = JsonConvert.DeserializeObject<List<Task>>(json, settings);
        if (_taskList == null)
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Failed to load task template!");
            _taskList = new List<Task>();
        }
    }

    /// <summary>
    /// If an async parse is pending it waits for it, and the callback fills _taskList. Otherwise it
    /// loads synchronously, and only the first time.
    /// </summary>
    public void LoadTemplate()
    {
        int taskId = AsyncTaskId;
        if (taskId != 0)
        {
            Singleton<GameInitializer>.Instance.WaitForAsyncTask(taskId);
            return;
        }
        if (_taskList != null)
            return;

        float startTime = Time.realtimeSinceStartup;

        ResourcesManager resourcesMgr = Singleton<ResourcesManager>.Instance;
        TextAsset textAsset = resourcesMgr.LoadAsset<TextAsset>("GuideConfig");

        LoadTemplateFromJson(textAsset != null ? textAsset.text : string.Empty);

        resourcesMgr.UnloadAsset("GuideConfig");

        if (Global.LOG)
            UnityEngine.Debug.Log("Finish load guide config, elapsed: " + (Time.realtimeSinceStartup - startTime));
    }

    /// <summary>
    /// Coroutine that polls once per frame until the asset has loaded, then queues the parse as an
    /// async task and stores its id so LoadTemplate can wait on it.
    /// </summary>
    public IEnumerator LoadTemplateAsync()
    {
        float startTime = Time.realtimeSinceStartup;
        TextAsset textAsset = null;

        ResourcesManager resourcesMgr = Singleton<ResourcesManager>.Instance;
        resourcesMgr.LoadAssetAsyn<TextAsset>("GuideConfig", delegate(string assetName, TextAsset asset, object param)
        {
            textAsset = asset;
        });
        while (!resourcesMgr.IsFinishLoad("GuideConfig"))
        {
            yield return null;
        }
        string serialized = textAsset != null ? textAsset.text : string.Empty;

        if (Global.LOG)
            UnityEngine.Debug.Log("Finish load guide text, elapsed: " + (Time.realtimeSinceStartup - startTime) + ", start async load!");

        AsyncTaskId =  Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, serialized);
        resourcesMgr.UnloadAsset("GuideConfig");
    }

    /// <summary>
    /// Parses the text passed as context, then clears AsyncTaskId so LoadTemplate stops waiting.
    /// </summary>
    void LoadTemplateCallback(object threadContext)
    {
        string serialized = threadContext as string;

        LoadTemplateFromJson(serialized);
        AsyncTaskId = 0;
    }

    void SaveTemplateConfig()
    {
    }
}
