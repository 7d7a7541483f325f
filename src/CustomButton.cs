/*
 * A toggle button with a highlight. A click sets it on, SetValue changes state and shows or hides
 * the highlight, and only a change to true raises SelectEvent.
 */
using UnityEngine;

public class CustomButton : MonoBehaviour
{
    public UIPlayTween hightLight;
    public UIButton selectBtn;
    private bool _value = false;
    public event Callback SelectEvent;
	
    private void Awake()
    {
        if (hightLight == null || selectBtn == null )
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("CustomButton component not bind!");
            }
        }
        EventDelegate.Add(selectBtn.onClick, Select);
    }

    public void SetValue(bool value,bool playTween = true)
    {
        // Setting the current value again does nothing, so clicking an already selected button
        // raises nothing.
        if (_value == value)
        {
            return;
        }

        _value = value;
        if (_value)
        {
            if (playTween)
            {
                hightLight.Play(_value);
            }
            else
            {
                // Without the tween, the highlight object is just activated.
                hightLight.gameObject.SetActive(true);
            }
            
            if (SelectEvent != null)
            {
                SelectEvent();
            }
        }
        else
        {
            hightLight.gameObject.SetActive(false);
        }
    }

    public bool GetValue()
    {
        return _value;
    }

    private void Select()
    {
        SetValue(true,true);
    }
    
}
