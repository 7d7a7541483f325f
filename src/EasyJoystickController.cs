/*
 * Turns a virtual joystick's direction into fighter commands: dash, step-run and defend.
 * OnJoystickMove maps the stick angle to an OperationType, toggles defence, fires a dash at most
 * once per dashInterval and records when a step direction was first held. Update then starts
 * running once that step has been held for minPressDelay. Releasing the stick clears the
 * operation, defence and movement, which stops the run. SetActor hooks the joystick events and
 * binds the actor's controller; UnInit, also run from OnDestroy, unhooks them.
 */
using UnityEngine;
using twn.easyJoystick;

/// <summary>
/// 摇杆控制
/// 向前摇杆长按 自动跑
/// 向前摇杆短按 快速短跑
/// date: 2015-3-17
/// </summary>
public class EasyJoystickController : MonoBehaviour 
{
	/// <summary>
	/// 操作方式
	/// </summary>
	public enum OperationType
	{
		None,
		DashLeft,
		DashRight,
		StepLeft,
		StepRight,
		Defense
	}

	/// <summary>
	/// 左冲刺 感叹号
	/// 右冲刺 感叹号
	/// 左向前 感叹号
	/// 右向前 感叹号
	/// 防御 获取物品的图片
	/// </summary>
	public EasyJoystickItem dash;
	public EasyJoystickItem defense;
    public EasyJoystickItem moveLeft;
    public EasyJoystickItem moveRight;

	private ActorAttackState _attacker;
	private ActorController _controller;
	private bool _isInitialized;

	private bool _isDefense;
	private bool _isMoving;

	public float dashInterval = 0.4f;		// 两次冲刺的间隔
	public float minPressDelay = 0.2f;      // 最短长按时间
    public float minTapRunDelay = 0.07f;	// 快跑（易移位）按下的最小时间
    public float maxTapTime = 0.15f;		// 最短按下时间

    private float _dashStart;				// 冲刺开始时间
	private float _pressStart;              // 按下作为行走的开始时间
	/// <summary>
	/// Direction sent with the last run start; it is also used to send the Stop.
	/// </summary>
	private MoveDirection _lastMoveDirection;   
	private MoveDirection _lastTapDirection;  // 非自动跑的情况下按下的方向
    private OperationType _curOperationType;  // 当前的操作方式


	/// <summary>
	/// Setting false always resets the press timer, even when already stopped. A real change to
	/// false also tells the controller to stop running. Setting true only sets the flag and sends
	/// no command.
	/// </summary>
	private bool IsMoving
	{
		get { return _isMoving; }
		set
		{
			if(_isMoving == value)
			{
				if(!value)
				{
					_pressStart = 0;
				}
				return;
			}

			_isMoving = value;
			if(!_isMoving)
			{		
                _pressStart = 0;	           
	            Run(_lastMoveDirection, MoveAction.Stop);  // 停止跑	                       
			}	
		}
	}
	
	/// <summary>
	/// A command goes to the controller only when the value changes, so repeated move events do not
	/// resend Defend.
	/// </summary>
	private bool IsDefense
	{
		set
		{
			if(_isDefense == value)
			{ 
				return;
			}
			_isDefense = value;
			if(_controller != null)
			{
				_controller.Defend(_isDefense);
			}		
		}
	}

	/// <summary>
	/// Changing the operation refreshes the highlighted joystick image.
	/// </summary>
	private OperationType CurOperationType
	{
		set
		{
			if(_curOperationType == value)
			{
				return;
			}
			
			_curOperationType = value;
			UpdateHoverImg(_curOperationType);			
		}
	}

	void Awake()
	{
	}

	void OnDestroy()
	{
		UnInit();
	}

	void Update()
	{
		Run();		
	}

	/// <summary>
	/// Runs every frame but acts only while a step operation is held. With minPressDelay 0.2, a
	/// step held from time 5.0 starts running at 5.2 or later. Turning to the other step direction
	/// while already running restarts at once in the new direction, because the delay applies only
	/// when not moving.
	/// </summary>
	void Run()
	{
        if (_curOperationType != OperationType.StepLeft && _curOperationType != OperationType.StepRight)
        {
            return;
        }

		// Time.unscaledTime ignores Time.timeScale, so the hold timing still works while game time
		// is scaled.
		float deltaTime = Time.unscaledTime - _pressStart;

		if(!_isMoving && deltaTime < minPressDelay)
		{
			return;
		}

        MoveDirection dir = _curOperationType == OperationType.StepLeft ? MoveDirection.Left : MoveDirection.Right;

		if(_isMoving && _lastMoveDirection == dir)
		{
			return;
		}

		// The field is set directly because the IsMoving setter would not send the Start command.
		_isMoving = true;
        Run(dir, MoveAction.Start);
        _lastMoveDirection = dir;
	}

	void Run(MoveDirection dir, MoveAction action)
	{
		if(_controller != null)
		{
			_controller.Run(dir, action);
		}
	}

 	/// <summary>
 	/// Only the joystick named "New joystick" drives this controller; events from any other
 	/// joystick are ignored.
 	/// </summary>
 	void OnJoystickMoveEnd(MovingJoystick move)
    {
        if (move.joystickName != "New joystick")
        {
            return;
        }

        CurOperationType = OperationType.None;
        IsDefense = false;
		IsMoving = false;
    }

    void OnJoystickMoveStart(MovingJoystick move)
    {
        if (move.joystickName != "New joystick")
        {
            return;
        }
    }

	void OnJoystickMove(MovingJoystick move)
    {
        if (move.joystickName != "New joystick")
        {
            return;
        }

		float angle = move.Axis2Angle(true);
		CurOperationType = GetOperationType(angle);

        // Defence is held only while the stick stays in the defence sector and drops as soon as
        // the stick leaves it.
        IsDefense = _curOperationType == OperationType.Defense;
        
        float curTime = Time.unscaledTime;
        bool isDashInput = _curOperationType == OperationType.DashRight || _curOperationType == OperationType.DashLeft;
		// A dash fires on the first move event in a dash sector and repeats only after more than
		// dashInterval has passed. With 0.4, holding the stick dashes at 1.0, then again after
		// 1.4, for as long as move events keep arriving.
		if(isDashInput && (curTime - _dashStart) > dashInterval)
		{				
            _dashStart = curTime;
            MoveDirection dir = _curOperationType == OperationType.DashLeft ? MoveDirection.Left : MoveDirection.Right;
            if (_controller != null)
            {
                _controller.Dash(dir);
            }
		}

        bool isStepInput = _curOperationType == OperationType.StepLeft || _curOperationType == OperationType.StepRight; 
		if(isStepInput)
		{
            MoveDirection dir = _curOperationType == OperationType.StepLeft ? MoveDirection.Left : MoveDirection.Right;
            // The press timer is started only while it is 0, so holding the same step direction
            // keeps its first start time.
            if ((IsMoving && dir != _lastMoveDirection) || !IsMoving)
            {
                if (_pressStart == 0)
                {
                    _pressStart = curTime;
                }
            }
		}
		else
		{	
			// Any sector that is not a step stops the run.
			IsMoving = false;			
		}
    }


	/// <summary>
	///  设置actor
	/// </summary>
	public void SetActor(ActorAttackState attacker)
	{
        // Passing null only unbinds the current actor. A new actor has its timers, flags and
        // highlights reset before the events are hooked again.
        if (_attacker != null)
		{
			UnInit();
		}

		if (attacker == null)
		{
			return;
		}
        
        _isDefense = false;
        _isMoving = false;
        _dashStart = 0;
        _pressStart = 0;
        _attacker = attacker;

        HideAllImg();

        Init();
	}	

	void Init()
	{
		if (_isInitialized)
		{
			return;
		}
		
		_isInitialized = true;
		// Dash, run and defend commands are skipped while the controller is null.
		_controller = _attacker.Actor.Controller;

        EasyJoystick.On_JoystickMoveStart += OnJoystickMoveStart;
        EasyJoystick.On_JoystickMove += OnJoystickMove;
		EasyJoystick.On_JoystickMoveEnd += OnJoystickMoveEnd;	
	}

	void UnInit()
	{
		if (!_isInitialized)
		{
			return;
		} 

       	_isInitialized = false;
		_attacker = null;
		_controller = null;

        EasyJoystick.On_JoystickMoveStart -= OnJoystickMoveStart;
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveEnd;
	}

	/// <summary>
	/// 通过摇杆数值来判断操作类型
	/// 向前 | 短按 -> 快跑
	///      | 长按 -> 循环跑 
	/// </summary>
    OperationType GetOperationType(float angle)
	{
        // The stick angle is split into sectors: 0 to 60 is DashRight, 60 to 120 is StepRight, 120
        // to 180 and -180 to -120 are Defense, -120 to -60 is StepLeft and -60 to 0 is DashLeft.
        // For example, 90 gives StepRight and -150 gives Defense; any angle outside these ranges
        // gives None.
        OperationType type = OperationType.None; 

        if (angle >= 0 && angle < 60)
		{
            type = OperationType.DashRight;
		}
        else if (angle >= 60 && angle < 120)
		{    
            type = OperationType.StepRight;
        }
		else if ((angle >= 120 && angle <= 180) || (angle >= -180 && angle < -120))
		{
            type = OperationType.Defense;
        }
		else if (angle >= -120 && angle < -60)
		{    
            type = OperationType.StepLeft;
        }
		
		if(angle >= -60 && angle < 0)
		{
            type = OperationType.DashLeft;
		}

        return type;
	}


	/// <summary>
	/// 旋转变色图片
	/// </summary>
	void UpdateHoverImg(OperationType type)
	{
		// All highlights are cleared first, so at most one image is lit, and None leaves them all
		// hidden.
		HideAllImg();
				
		if(type == OperationType.DashLeft || type == OperationType.DashRight)
		{
			dash.IsActive = true;
		}
		else if(type == OperationType.Defense)
		{
			defense.IsActive = true;
		} 
        else if (type == OperationType.StepLeft)
        {
            moveLeft.IsActive = true;
        }
        else if (type == OperationType.StepRight)
        {
            moveRight.IsActive = true;
        }
	}

	/// <summary>
	/// 所有转变图片设置为false
	/// </summary>
	void HideAllImg()
	{
		dash.IsActive = false;
		defense.IsActive = false;
        moveLeft.IsActive = false;
        moveRight.IsActive = false;
	}
}
