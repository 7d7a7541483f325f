/*
 * Moves a role either along a NavMesh path to a target or by direct step offsets, using a
 * NavMeshAgent it adds and configures in Awake. The agent stays disabled except while a path is
 * followed or for a single direct step. m_MoveType records the current movement kind. SetMoveFlag
 * switches that kind, cancels any path in progress and plays the stand or run animation.
 * LateUpdate detects arrival within the stopping distance, stops the agent and runs the completion
 * callback.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class RoleController : MonoBehaviour
{
    protected NavMeshAgent m_Agent;
    protected MoveType m_MoveType = MoveType.Stop;
    /// <summary>
    /// Completion callback for the current path move; OnEventMoveDone calls it and then clears it.
    /// </summary>
    protected Action<BaseRole> m_MoveCompleteCallback = null;
    protected BaseRole m_Role;
    private int m_WalkableMask;
    protected Transform m_Transform;
    protected GameObject m_GameObject;

    public int WalkableMask
    {
        get
        {
            return m_WalkableMask;
        }
        set
        {
            m_WalkableMask = value;
        }
    }

    protected void Awake()
    {
        m_Transform = transform;
        m_GameObject = gameObject;

        Init();
    }

    private void LateUpdate()
    {
        // check arrive
        if (m_MoveType == MoveType.Navmesh && m_Agent && m_Agent.enabled && !m_Agent.pathPending)
        {
            if (m_Agent.remainingDistance <= m_Agent.stoppingDistance)
            {
                StopMove();
                OnEventMoveDone(m_Transform.position.x, m_Transform.position.z);
            }
        }

        if (m_MoveType != MoveType.Stop)
        {
            m_Role.OnMove();
        }
    }

    private void Init()
    {
        m_Role = GetComponent<BaseRole>();
        // Area mask holding only the Walkable area bit; for example, area 0 gives mask 1.
        m_WalkableMask = 1 << NavMesh.GetAreaFromName("Walkable");
        m_Agent = m_GameObject.AddComponent<NavMeshAgent>();
        // The very high acceleration and angular speed make the agent reach full speed and turn
        // almost at once. Avoidance is off, so other agents do not push it.
        m_Agent.acceleration = 5000;
        m_Agent.radius = 0.1f;
        m_Agent.angularSpeed = 3600;
        m_Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        m_Agent.areaMask = WalkableMask;
        m_Agent.autoRepath = false;
        // The agent starts disabled; Move and MoveToMovement enable it when needed.
        SetAgentEnable(false);
    }

    public void MoveToMovement(Vector3 movement)
    {
        // Enabled just for this one NavMesh-constrained step, then disabled again.
        SetAgentEnable(true);
        m_Agent.Move(movement);
        m_Agent.enabled = false;
    }

    /// <summary>
    /// 寻路移动
    /// </summary>
    /// <param name="targetPos"></param>
    public void Move(Vector3 targetPos)
    {
        Move(targetPos, 0f, null);
    }

    public void Move(Vector3 targetPos, float stopDistance)
    {
        Move(targetPos, stopDistance, null);
    }
    public void Move(Vector3 targetPos, Action<BaseRole> moveCompleteCallback)
    {
        Move(targetPos, 0f, moveCompleteCallback);
    }
    /// <summary>
    /// The target is first snapped to the ground and the NavMesh. If the result is within 0.1 of
    /// the role, for example 0.05 away, the move finishes at once and calls the callback without
    /// setting a path.
    /// </summary>
    public void Move(Vector3 targetPos, float stopDistance, Action<BaseRole> moveCompleteCallback)
    {
        if (m_Agent != null)
        {
            Vector3 source = targetPos;
            m_MoveCompleteCallback = moveCompleteCallback;
            targetPos = MeshTools.AdjustToMesh(targetPos, WalkableMask, m_Role.GetRaycastLayer());
            if ((targetPos - m_Transform.position).magnitude < 0.1f)
            {
                StopMove();
                OnEventMoveDone(m_Transform.position.x, m_Transform.position.z);
                return;
            }

            SetMoveFlag(MoveType.Navmesh);
            SetAgentEnable(true);
            // Speed is read from the role at the start of each path move.
            m_Agent.speed = m_Role.GetMoveSpeed();
            m_Agent.stoppingDistance = stopDistance;
            m_Agent.SetDestination(targetPos);
        }
    }
 


    public void StopMove()
    {
        // Only acts while the agent is enabled; otherwise m_MoveType is left unchanged.
        if (m_Agent && m_Agent.enabled)
        {
            ClearPath();
            SetMoveFlag(MoveType.Stop);
        }
    }
    /// <summary>
    /// 清除移动路线
    /// </summary>
    public void ClearPath()
    {
        // The path is stopped and cleared while the agent is still enabled, then the agent is
        // disabled; Unity rejects isStopped and ResetPath on an inactive agent.
        m_Agent.isStopped = true;
        m_Agent.ResetPath();
        SetAgentEnable(false);
    }

    public virtual void JoystickMove()
    {
        
    }

    public bool IsMoving
    {
        get { return m_MoveType != MoveType.Stop; }
    }

    /// <summary>
    /// A path move in progress is stopped through the role's controller before the new kind is
    /// stored. That StopMove calls back into SetMoveFlag with Stop, which plays stand. The
    /// recursion ends because ClearPath has already disabled the agent. Then the outer call stores
    /// the new kind and plays its animation.
    /// </summary>
    public void SetMoveFlag(MoveType moveType)
    {
        PlayAudio(moveType);

        if (m_MoveType == MoveType.Navmesh)
        {
            m_Role.RoleMoveController.StopMove();
        }
        
        m_MoveType = moveType;

        // The new kind is stored even when no animation can be played.
        if (m_Role == null || !m_Role.RoleActionComponent)
        {
            return;
        }

        if (!m_Role.IsCanMove())
        {
            return;
        }

        if (moveType == MoveType.Stop)
        {
            m_Role.RoleActionComponent.PlayAnimation(ACTION_KIND.stand);
            m_Role.OnStopMove();
        }
        else
        {
            // Run is restarted only when it is not already playing, because PlayAnimation restarts
            // the state from time 0.
            if (m_Role.RoleActionComponent.AnimatonState != ACTION_KIND.run)
            {
                m_Role.RoleActionComponent.PlayAnimation(ACTION_KIND.run);
            }
        }
    }

    protected virtual void PlayAudio(MoveType moveType)
    {
    }

    /// <summary>
    /// Sets Stop without stopping the agent or changing the animation.
    /// </summary>
    public void ClearMoveFlag()
    {
        m_MoveType = MoveType.Stop;
    }

    /// <summary>
    /// The callback is cleared after it is called, so each path move reports completion at most
    /// once.
    /// </summary>
    public void OnEventMoveDone(float x, float z)
    {
        if (m_MoveCompleteCallback != null)
        {
            m_MoveCompleteCallback(m_Role);
        }

        m_MoveCompleteCallback = null;
    }


    protected void SetAgentEnable(bool b)
    {
        m_Agent.enabled = b;
    }


    /// <summary>
    /// Updates the agent's speed after the role's speed changes, even while the agent is disabled.
    /// </summary>
    public void OnEventMoveDataChange()
    {
        if (m_Agent != null)
        {
            m_Agent.speed = m_Role.GetMoveSpeed();
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

}
