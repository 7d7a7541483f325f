/*
 * Maps a swipe direction to two configured delegate pairs and runs the main or sub delegate of
 * each, depending on isShowMain. Directions other than Left and Right do nothing.
 */
using UnityEngine;

[System.Serializable]
public class SlideDelegates
{
    public EventDelegate mainDelegate;
    public EventDelegate subDelegate;
}

public class ControlSlideSelect : MonoBehaviour
{
    public SlideDelegates gotoLeftShow;
    public SlideDelegates gotoLeftHide;
    public SlideDelegates gotoRightShow;
    public SlideDelegates gotoRightHide;

    public void OnSlideSelect(SwipeDirection direction, bool isShowMain)
    {
        switch (direction)
        {
            case SwipeDirection.Left:
                ExecuteDelegateList(gotoLeftShow, isShowMain);
                ExecuteDelegateList(gotoLeftHide, isShowMain);
                break;
            case SwipeDirection.Right:
                ExecuteDelegateList(gotoRightShow, isShowMain);
                ExecuteDelegateList(gotoRightHide, isShowMain);
                break;
        }
    }

    /// <summary>
    /// Runs one delegate of the pair: mainDelegate when isShowMain is true, otherwise subDelegate.
    /// </summary>
    private void ExecuteDelegateList(SlideDelegates list, bool isShowMain)
    {
        if (isShowMain)
        {
            list.mainDelegate.Execute();
        }
        else
        {
            list.subDelegate.Execute();
        }
    }
}
