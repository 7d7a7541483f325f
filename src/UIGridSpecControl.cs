using UnityEngine;

/// <summary>
/// Lets a grid item hold the one-by-one showing of its UIGridSpec (e.g. while a popup about it is
/// open) and let it go on.
/// </summary>
public class UIGridSpecControl : MonoBehaviour
{
    public UIGridSpec grid;

    public UIGridSpec Grid
    {
        get { return grid; }
    }

    public void PauseReposition()
    {
        grid.isPaused = true;
    }

    public void ResumeReposition()
    {
        grid.isPaused = false;
    }
}
