/*
 * Relays a UIToggle selection as an index: Init stores the index, and OnSelectEvent is raised with
 * it only when the toggle turns on and a handler is subscribed.
 */
using UnityEngine;

public class CustomToggle : MonoBehaviour
{
    public UIToggle toggle;
    public event Callback<int> OnSelectEvent;
    
    private int _toggleIndex;

    public int ToggleIndex { get { return _toggleIndex; } }

    void Awake()
    {
        if (toggle == null && Global.DEBUG)
            Debug.LogError("RechargeActivityPoint component not bind!");

        EventDelegate.Add(toggle.onChange, OnSelect);
    }
	
    public void Init(int index)
    {
        this._toggleIndex = index;
    }

    void OnSelect()
    {
        if (toggle.value && OnSelectEvent != null)
        {
            OnSelectEvent(this._toggleIndex);
        }
    }

    public void Enable()
    {
        toggle.value = true;
    }
}
