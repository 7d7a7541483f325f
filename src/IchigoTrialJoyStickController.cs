/*
 * Forwards run, dash and defend input from the joystick button to the controller of one bound
 * actor. SetActor releases the previous actor and caches the new one's controller; until an actor
 * is bound, every input is dropped because the controller is null. _isRun records whether a run is
 * in progress so that a dash can stop it first.
 */
using UnityEngine;

public class IchigoTrialJoyStickController : JoyStickController
{

    private ActorAttackState _ichigoAttacker;
    private ActorController _ichigoController;

    private bool _isRun = false;
    private bool _isDisableRun;
    
    private bool _isInitialize;

    public ActorController Controller { get { return _ichigoController; } }

    public bool IsRunning { get { return _isRun; } }

    public bool IsDisablePressRun { get { return _isDisableRun; } }

    void Awake()
    {
        // Subscribed once for the component's life; binding and unbinding only change which
        // controller receives the calls.
        joyStickButton.DashEvent += Dash;
        joyStickButton.RunEvent += Run;
    }

    void OnDisable()
    {
        UnInit();
    }

    public void SetActor(ActorAttackState attacker)
    {
        if (_ichigoAttacker != null)
        {
            UnInit();
        }

        if (attacker == null)
        {
            return;
        }

        _ichigoAttacker = attacker;

        Init();
    }

    private void Init()
    {
        if (_isInitialize)
        {
            return;
        }
        _isInitialize = true;

        _ichigoController = _ichigoAttacker.Actor.Controller;
    }

    private void UnInit()
    {
        if (!_isInitialize)
        {
            return;
        }

        _isInitialize = false;
        _ichigoController = null;

        _ichigoAttacker = null;
    }

    /// <summary>
    /// Clears the running flag without sending anything to the controller.
    /// </summary>
    public void PreRun()
    {
        _isRun = false;
    }
    private void Run(MoveDirection dir, MoveAction move)
    {
        // Only a Start action marks running; Stop and SmallStep clear the flag.
        _isRun = move == MoveAction.Start;

        if (_ichigoController != null)
        {
            _ichigoController.Run(dir, move);
        }
    }

    private void CancelRun(MoveDirection dir)
    {
        if (_isRun)
        {
            Run(dir, MoveAction.Stop);
        }
    }

    void Dash(MoveDirection dir)
    {
        // A running actor gets a Stop in the same direction before the dash.
        CancelRun(dir);
        if (_ichigoController != null)
        {
            _ichigoController.Dash(dir);
        }
    }

    public override void Defend(bool isDefend)
    {
        if (_ichigoController != null)
        {
            _ichigoController.Defend(isDefend, Orientation.None);
        }
    }

  
}
