/*
 * Base for a controllable role. Awake caches the GameObject and Transform, then calls the virtual
 * Init, which adds a RoleActionComponent; subclasses extend Init to add a movement controller.
 * Movement code asks the role for permission, speed and the ground raycast layer, and calls OnMove
 * and OnStopMove as hooks.
 */
using UnityEngine;

public class BaseRole : MonoBehaviour
{
    private GameObject m_GO;
    private Transform m_Trans;
    protected RoleActionComponent m_RoleActionComponent;
    protected RoleController m_RoleMoveController;

    public GameObject RoleGo
    {
        get { return m_GO; }
    }
    public Transform RoleTrans
    {
        get { return m_Trans; }
    }
    public RoleActionComponent RoleActionComponent
    {
        get { return m_RoleActionComponent; }
    }
    public RoleController RoleMoveController
    {
        get { return m_RoleMoveController; }
    }

    protected virtual void Awake()
    {
        m_GO = gameObject;
        m_Trans = transform;
        // Caching must come before Init, because subclass Init overrides use RoleGo to add
        // components.
        Init();
    }

    protected virtual void Init()
    {
        m_RoleActionComponent = m_GO.AddComponent<RoleActionComponent>();
    }

    protected virtual void Start()
    {

    }

    public bool IsCanMove()
    {
        return true;
    }

    public int GetMoveSpeed()
    {
        return 5;
    }

    public int GetRaycastLayer()
    {
        // Builds a single-layer bit mask from the layer named Ground; for example, if that layer
        // is index 8, the mask is 256.
        return 1 << LayerMask.NameToLayer("Ground");
    }

    public void OnStopMove()
    {
    }


    public void OnMove()
    {
    }

    public Vector3 RoleCurrentPos
    {
        // Local position, relative to any parent transform, not the world position.
        get { return m_Trans.localPosition; }
    }
}
