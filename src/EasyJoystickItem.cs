/*
 * Joystick highlight whose tween plays forward when activated and in reverse when deactivated,
 * ignoring repeats of the same state.
 */
using UnityEngine;

public class EasyJoystickItem : MonoBehaviour 
{
	public UIPlayTween defaultImg;

	private bool _isActive;

	public bool IsActive
	{
		set
		{
			if(_isActive == value)
			{
				return;
			}

			_isActive = value;
			defaultImg.Play(_isActive);	
		}
	}

	void Awake()
	{
		if(defaultImg == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("EasyJoystickItem component not bind!");
			}
		}
	}
}
