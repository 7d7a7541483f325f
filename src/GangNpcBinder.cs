/*
 * Belongs on a gang-home NPC: registers it with GangHomeSceneManager, borrows a floating title
 * from MainSceneHUDRoot while enabled, and opens the gang system named by systemType on click.
 * Unity calls Awake, then OnEnable, then Start, so the NPC is registered before its title is bound
 * and the click listener is set last. The title goes back to the HUD root on disable and is taken
 * again on the next enable. The NPC is unregistered on destroy.
 */
using UnityEngine;

//Npc对象脚本
public class GangNpcBinder : MonoBehaviour
{
    /// <summary>
    /// Handed to the title's follow target, so the title sits at this offset from the NPC.
    /// </summary>
    public Vector3 tittleOffset;

    /// <summary>
    /// Title object borrowed from MainSceneHUDRoot; null while disabled or when none could be
    /// obtained.
    /// </summary>
    private GameObject _tittle;

    public GangSystemType systemType;

    /// <summary>
    /// Blocks a second registration and the removal of an NPC that was never added, for example
    /// when no GangHomeSceneManager existed during Awake.
    /// </summary>
    private bool _isAddNpc = false;

    private void Awake()
    {
        AddNpc();
    }

    private void AddNpc()
    {
        GangHomeSceneManager gangHomeMgr = SceneSingleton<GangHomeSceneManager>.Instance;
        if (_isAddNpc == false && gangHomeMgr != null)
        {
            gangHomeMgr.AddNpc(this);
            _isAddNpc = true;
        }
    }

    private void RemoveNpc()
    {
        if (_isAddNpc == true)
        {
            GangHomeSceneManager gangHomeMgr = SceneSingleton<GangHomeSceneManager>.Instance;
            if (gangHomeMgr != null)
            {
                gangHomeMgr.RemoveNpc(this);
            }
            // Cleared even when the scene manager no longer exists, since there is then nothing
            // left to remove from.
            _isAddNpc = false;
        }
    }

    private void BindNpcHud()
    {
        if (_tittle == null)
        {
            MainSceneHUDRoot sceneHudRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
            if (sceneHudRoot != null)
            {
                // With no HUD root in the scene, _tittle stays null, and the method logs and
                // returns below.
                _tittle = sceneHudRoot.GetGangNpcTittle();
            }
            if (_tittle == null)
            {
                if (Global.DEBUG)
                    Debug.LogWarning("NPC tittle is null");
                return;
            }
        }
        // GetComponent returns null when the NPC has no UIEventTrigger, and SetNpcInfo then skips
        // hooking up a click.
        UIEventTrigger primaryCollider = GetComponent<UIEventTrigger>();
        GangNpcHeadPanel npcHead = _tittle.GetComponent<GangNpcHeadPanel>();
        npcHead.SetNpcInfo(primaryCollider, systemType, transform, tittleOffset);
    }

    private void ReleaseNpcHud()
    {
        if (_tittle != null)
        {
            MainSceneHUDRoot sceneHudRoot = SceneSingleton<MainSceneHUDRoot>.Instance;
            if (sceneHudRoot != null)
            {
                // Handed back to the HUD root and its follow target cleared; the field is nulled
                // so the next OnEnable requests a fresh title.
                sceneHudRoot.ReleaseGangNpcTittle(_tittle);
            }

            GangNpcHeadPanel npcHead = _tittle.GetComponent<GangNpcHeadPanel>();
            npcHead.ReleaseFollowTarget();
            _tittle = null;
        }
    }

    // 生命周期

    private void Start()
    {
        // Assigns rather than adds, so it replaces any onClick delegate already on this object's
        // listener.
        UIEventListener.Get(gameObject).onClick = OnGoClick;
    }

    //交互操作

    //点击NPC按钮
    private void OnGoClick(GameObject go)
    {
        // A type with no case here does nothing on click.
        switch (systemType)
        {
            case GangSystemType.Shop:
                OpenGangShop();
                break;
            case GangSystemType.Acitivity:
                OpenGangActivity();
                break;
            case GangSystemType.GangAssist:
                OpenGangAssist();
                break;
            case GangSystemType.GangBag:
                OpenGangBag();
                break;
            case GangSystemType.GangBuild:
                OpenGangBuild();
                break;
            case GangSystemType.GangWish:
                OpenGangWish();
                break;
            case GangSystemType.GangInfo:
                OpenGangInfo();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 打开番队商店
    /// </summary>
    private void OpenGangShop()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            TargetSystem targetSys;
            targetSys = new TargetSystem();
            // Shop and GangBag go through MainSceneUIManager's target-system routing and need that
            // scene singleton; the other systems open a panel directly through UIManager.
            targetSys.systemType = (int)SystemType.Shop;
            targetSys.param1 = (int)ShopType.GangShop;
            targetSys.param2 = 0;
            targetSys.param3 = 0;
            mainSceneUIMgr.OpenTargetSystem(targetSys);
        }
    }

    private void OpenGangActivity()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangActivityPanel, false, null, null);
    }

    /// <summary>
    /// 打开番队协助
    /// </summary>
    private void OpenGangAssist()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangAssistPanel, false, null, null);
    }

    private void OpenGangBag()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            TargetSystem targetSys;
            targetSys = new TargetSystem();
            targetSys.systemType = (int)SystemType.GangBag;
            targetSys.param1 = 0;
            targetSys.param2 = 0;
            targetSys.param3 = 0;
            mainSceneUIMgr.OpenTargetSystem(targetSys);
        }
    }

    private void OpenGangLevel()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangLevelPanel, false, null, null);
    }

    private void OpenGangBuild()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangBuildPanel, false, null, null);
    }

    private void OpenGangWish()
    {
        // The pray list is initialised before the wish panel opens.
        Singleton<GameManager>.Instance.GangWishMgr.InitGangPrayList();
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangWishPanel, false, null, null);
    }

    private void OpenGangInfo()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangDetailPanel, false, null, null);
    }

    private void OnDisable()
    {
        ReleaseNpcHud();
    }

    private void OnEnable()
    {
        BindNpcHud();
    }

    private void OnDestroy()
    {
        RemoveNpc();
    }
}
