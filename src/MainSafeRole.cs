/*
 * Player role that publishes itself in a static field, adds a PlayerController and a
 * CameraFollowComponent during Init, and prepares the scene's main camera.
 */
using UnityEngine;

public class MainSafeRole : BaseRole
{
    public static MainSafeRole Instace;

    private CameraFollowComponent m_CameraFollow;


    private Camera MainCamera;

    private Transform m_CameraTransform;

    public Transform MainCameraTrans
    {
        get { return m_CameraTransform; }
    }

    protected override void Awake()
    {
        // Set before base.Awake, so it is already available while Init adds components.
        Instace = this;
        base.Awake();

        // Runs after base.Awake; CameraFollowComponent reads MainCameraTrans only from Start
        // onward, after this has set it.
        FindMainCamera();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Init()
    {
        base.Init();
        m_RoleMoveController = RoleGo.AddComponent<PlayerController>();
        m_CameraFollow = RoleGo.AddComponent<CameraFollowComponent>();
    }

    private void FindMainCamera()
    {
        MainCamera = Camera.main;
        if (MainCamera == null)
        {
            // When no camera tagged MainCamera exists, one is created and tagged so that
            // Camera.main finds it.
            GameObject obj = new GameObject("MainCamera");
            MainCamera = obj.AddComponent<Camera>();
            obj.tag = "MainCamera";
        }
        // Clears only the UI layer bit from the culling mask and keeps all other layers.
        MainCamera.cullingMask &= ~LayerMask.GetMask("UI");
        MainCamera.fieldOfView = 35;
        m_CameraTransform =  MainCamera.transform;
    }


}
