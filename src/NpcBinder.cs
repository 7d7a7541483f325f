/*
 * Ties a main-scene NPC to a game system. On Awake it registers with MainSceneManager and hides
 * itself. When a level starts it shows only if its system is unlocked, and otherwise listens for
 * unlock changes. While active it borrows a name title from MainSceneHUDRoot, plus a bubble for
 * the hot spring, and points them at its transform plus the offsets; disabling hands them back.
 * OnDestroy removes the unlock subscription, the level event and the NPC registration.
 */
using UnityEngine;

public class NpcBinder : MonoBehaviour
{
    /// <summary>
    /// World-space offsets added to transform.position; OnDrawGizmosSelected shows both points in
    /// the editor.
    /// </summary>
    public Vector3 tittleOffset;
    public Vector3 bubbleOffset;
    public SystemType systemType;
    private GameObject _tittle;   //名称
    private GameObject _bubble;   //气泡
    /// <summary>
    /// Set when OnLevelStart subscribes to unlock changes, so OnDestroy removes the handler only if
    /// it was added.
    /// </summary>
    private bool _isRegistEvent;
    /// <summary>
    /// Makes sure registration and removal with MainSceneManager happen at most once.
    /// </summary>
    private bool _isAddNpc;

    public SystemType SystemType
    {
        get {return systemType;}
    }

    private void Awake()
    {
        Singleton<LevelManager>.Instance.LevelStartEvent += OnLevelStart;

        // Registers first, then stays hidden until OnLevelStart decides whether to show it.
        AddNpc();

        this.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null && _isRegistEvent)
        {
            gameManager.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
            _isRegistEvent = false;
        }

        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelStartEvent -= OnLevelStart;
        }

        RemoveNpc();
    }

    private void OnEnable()
    {
        BindNpcHud();
    }

    private void OnDisable()
    {
        ReleaseNpcHud();
    }

    private void OnLevelStart()
    {
        //存在且未解锁，添加系统解锁通知
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Checks the unlock with parameter 0. A locked system adds the unlock listener so the NPC
        // appears once the system unlocks.
        bool isUnlock = gameManager.SystemUnLockMgr.IsSystemUnlock(systemType, 0);
        if (!isUnlock)
        {
            gameManager.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
            _isRegistEvent = true;
        }

        this.gameObject.SetActive(isUnlock);
    }

    private void AddNpc()
    {
        MainSceneManager sceneMgr = SceneSingleton<MainSceneManager>.Instance;
        if (!_isAddNpc && sceneMgr != null)
        {
            sceneMgr.AddNpc(this);
            _isAddNpc = true;
        }
    }

    private void RemoveNpc()
    {
        if (_isAddNpc)
        {
            MainSceneManager sceneMgr = SceneSingleton<MainSceneManager>.Instance;
            if (sceneMgr != null)
            {
                sceneMgr.RemoveNpc(this);
            }
            _isAddNpc = false;
        }
    }

    private void BindNpcHud()
    {
        // A title already held is reused. If the HUD root has none to give, the method returns
        // without binding the title or the bubble.
        if (_tittle == null)
        {
            MainSceneHUDRoot hudRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
            if (hudRoot != null)
            {
                _tittle = hudRoot.GetNpcTittle();
            }

            if (_tittle == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("NPC tittle is null");
                }

                return;
            }
        }

        // Clicks on this object's UIEventTrigger are routed through the title panel.
        UIEventTrigger trigger = base.GetComponent<UIEventTrigger>();
        NpcHeadPanel panel = _tittle.GetComponent<NpcHeadPanel>();
        panel.SetNpcInfo(trigger, systemType, base.transform, tittleOffset);

        BindBubble();
    }

    private void BindBubble()
    {
        //目前只有温泉需要
        if (systemType != SystemType.HotSpring) return;

        if (_bubble == null)
        {
            MainSceneHUDRoot hudRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
            if (hudRoot != null)
            {
                _bubble = hudRoot.GetBubble();
            }

            if (_bubble == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("NPC bubble is null");
                }
                return;
            }
        }

        MainSceneBubble bubblePanel = _bubble.GetComponent<MainSceneBubble>();
        bubblePanel.SetBubbleInfo(systemType, base.transform, bubbleOffset);
    }

    private void ReleaseBubble()
    {
        //目前只有温泉需要
        if (systemType != SystemType.HotSpring) return;

        // The bubble is returned to the HUD root if it exists, and its follow target and reference
        // are cleared either way.
        if (_bubble != null)
        {
            MainSceneHUDRoot hudRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
            if (hudRoot != null)
            {
                hudRoot.ReleaseBubble(_bubble);
            }

            MainSceneBubble bubblePanel = _bubble.GetComponent<MainSceneBubble>();
            bubblePanel.ReleaseFollowTarget();
            _bubble = null;
        }
    }

    private void ReleaseNpcHud()
    {
        // Same release pattern as for the bubble, which is released afterwards.
        if (_tittle != null)
        {
            MainSceneHUDRoot hudRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
            if (hudRoot != null)
            {
                hudRoot.ReleaseNpcTittle(_tittle);
            }

            NpcHeadPanel panel = _tittle.GetComponent<NpcHeadPanel>();
            panel.ReleaseFollowTarget();
            _tittle = null;
        }

        ReleaseBubble();
    }

    private void OnSystemUnlockStateChanged(SystemType type, bool isUnlock, int offset)
    {
        // Events for other systems are ignored; a later lock hides the NPC again.
        if (systemType != type)
            return;

        this.gameObject.SetActive(isUnlock);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(base.transform.position + tittleOffset, 0.1f);

        Gizmos.DrawSphere(base.transform.position + bubbleOffset, 0.1f);
    }
}
