/// <summary>
/// Finishes the main task with the given id through TaskManager, if such a task is found, and
/// completes at once whether or not the task existed.
/// </summary>
public class ForceFinishTaskAction : TaskAction
{
	private int _id;

	public ForceFinishTaskAction()
	{}

    public ForceFinishTaskAction(int id)
    {
        _id = id;
    }


    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }
	
	protected override void OnEnable ()
	{
	    Task task = TaskManager.Instance.GetMainTaskById(_id);

	    if (task != null)
	    {
	        task.Finish(false, false);
	    }

	    IsSuccess = true;
	}
	
	protected override void OnDisable ()
	{
	}
}
