using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs its onClick delegates when the widget is clicked.
/// </summary>
public class UIEventTriggerEx : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}
