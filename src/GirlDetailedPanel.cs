/*
 * Shows a detail panel for the selected girl, using two Live2D views that take turns as the player
 * swipes or presses the arrow buttons. Opening sets GirlMgr.SelectGirlId from the open argument,
 * shows her on the view chosen by _isShowMain, and toggles the locked and unlocked sub-panels
 * depending on whether she has been met. GirlMgr events refresh the panel only while it is open. A
 * switch loads the hidden view, hands both views to slideSelect, and then flips _isShowMain.
 * Swipes and buttons share one time gate.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GirlDetailedPanel : MonoBehaviour
{
    public OpenClosePanel mainPanel;
    public OpenClosePanel locked;
    public OpenClosePanel unLock;
    public UISwipeRecognizer recognizer;
    public ControlSlideSelect slideSelect;

    /// <summary>
    /// 图片主（切换判断基准）
    /// </summary>
    public GirlLive2DController imageMain;
    public GirlLive2DController imageSub;

    /// <summary>
    /// 联结特效
    /// </summary>
    public OneTimeEffect linkEffect;

    /// <summary>
    /// 相遇特效
    /// </summary>
    public OneTimeEffect meetEffect;

    /// <summary>
    /// 位移滑动时间
    /// </summary>
    public float minTimeInterval = 1.0f;

    /// <summary>
    /// Holds the realtimeSinceStartup of the last accepted swipe or button press, despite its name.
    /// </summary>
    private float _minSwipeInterval;
    /// <summary>
    /// When false, imageMain is the visible view. ChangeGirl flips this after every switch.
    /// </summary>
    private bool _isShowMain  = false;

    private OpenClosePanel _selfOpenClose;
 

    /// <summary>
    /// 初始化姑娘列表
    /// </summary>
    /// <param name="girlsList"> 姑娘列表 </param>
    private System.Collections.Generic.List<int> _girlList = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Only ids are copied, so the order of girlsList sets the cycling order. Without this call the
    /// list is empty, and FindNextGirlId returns 0.
    /// </summary>
    public void SetGirlList(System.Collections.Generic.List<GirlController> girlsList)
    {
        _girlList.Clear();

        for (int i = 0 ; i < girlsList.Count; ++i)
        {      
            _girlList.Add(girlsList[i].GirlId);
        }
    }

    private void Awake()
    {
        // A missing binding is only logged. The subscriptions below still run.
        if (mainPanel == null
            || locked == null 
            || unLock == null
            || recognizer == null
            || slideSelect == null
            || imageMain == null
            || imageSub == null
            || linkEffect == null
            || meetEffect == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("GirlDetailedPanel component not bind!");
            }
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        GirlMgr mgr = GameManager.Instance.GirlMgr;
        mgr.OnInteractEvent += OnGirlInteract;
        mgr.OnGirlSelectChangeEvent += OnGirlSelectChange;
        mgr.OnFashionChangeEvent += OnFashionChange;

        if (recognizer != null)
        {
            recognizer.onSwipe += OnSwipCallBack;
        }
    }

    private void OnDestroy()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClose.OnCloseStartEvent -= OnPanelStartClose;
        }

        if (recognizer != null)
        {
            recognizer.onSwipe -= OnSwipCallBack;
        }

        // GirlMgr events are unsubscribed only when GameManager.Instance is still non-null at
        // destroy time.
        GameManager mgr = GameManager.Instance;
        if (mgr != null)
        {
            GirlMgr girlMgr = mgr.GirlMgr;
            girlMgr.OnInteractEvent -= OnGirlInteract;
            girlMgr.OnGirlSelectChangeEvent -= OnGirlSelectChange;
            girlMgr.OnFashionChangeEvent -= OnFashionChange;
        }
    }

    /// <summary>
    /// 打开对回调
    /// </summary>
    /// <param name="args"> 姑娘id </param>
    private void OnPanelStartOpen(object args)
    {
        // The open argument must be a boxed int; any other type throws InvalidCastException.
        int girlId = (int)args;
       

        // The selection is set before the image and the lock state are refreshed, because both
        // read SelectGirlId.
        GameManager.Instance.GirlMgr.SelectGirlId = girlId;
        InitGirlImage();
        UpdatePanelInfo();
    }

    private void OnPanelStartClose()
    {
       
    }

    private void InitGirlImage()
    {
        int girlId = GameManager.Instance.GirlMgr.SelectGirlId;
        if (!_isShowMain)
        {
            imageMain.SetGirl(girlId);
            imageMain.gameObject.SetActive(true);
            imageSub.gameObject.SetActive(false);
        }
        else
        {
            imageSub.SetGirl(girlId);
            imageSub.gameObject.SetActive(true);
            imageMain.gameObject.SetActive(false);
        }

        // Both views are reset to the origin, which clears any offset left by an earlier slide.
        imageMain.transform.localPosition = Vector3.zero;
        imageSub.transform.localPosition = Vector3.zero;
    }

    private void OnFashionChange(int girlId, int fashionId)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        UpdateGirlImage();
    }
    
    private void OnGirlInteract(GirlMgr.InteractType interactType, int girlId)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        UpdatePanelInfo();
        // The motion is started on both views, but the effect is played only once.
        if (interactType == GirlMgr.InteractType.Meeting)
        {
             imageMain.GirlModel.StartRandomMotion("meet", 3);
             imageSub.GirlModel.StartRandomMotion("meet", 3);
             meetEffect.ForcePlayEffect();
        }
        else if (interactType == GirlMgr.InteractType.Dating)
        {
             imageMain.GirlModel.StartRandomMotion("link", 3);
             imageSub.GirlModel.StartRandomMotion("link", 3);
             linkEffect.ForcePlayEffect();
        }
    }

    private void UpdatePanelInfo()
    {
        GirlMgr m_Girl = GameManager.Instance.GirlMgr;

        if (!m_Girl.IsMetGirl(m_Girl.SelectGirlId))
        {
            locked.Open(false);
            unLock.Close(false);
        }
        else
        {
            locked.Close(false);
            unLock.Open(false);
        }

    }


    private void UpdateGirlImage()
    {
        GirlMgr mgr = GameManager.Instance.GirlMgr;

        // Only the view that is currently visible reloads the outfit and plays the dress motion.
        if (!_isShowMain)
        {
            imageMain.SetGirl(mgr.SelectGirlId);
            imageMain.GirlModel.StartRandomMotion("dress", 3);
        }
        else
        {
            imageSub.SetGirl(mgr.SelectGirlId);
            imageSub.GirlModel.StartRandomMotion("dress", 3);
        }
    }

    /// <summary>
    /// Returns the neighbouring id in _girlList, wrapping at both ends. Example: with [3,7,9],
    /// moving forward from 9 gives index 3, which equals Count, so it wraps to 0 and returns 3.
    /// Moving backward from 3 gives index -1, which wraps to 9. An id not in the list returns 0.
    /// </summary>
    private int FindNextGirlId(bool forward)
    {
        int currentId = GameManager.Instance.GirlMgr.SelectGirlId;
        int index = _girlList.IndexOf(currentId);
        if (index == -1)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning(string.Format("invalid girlId:{0}", currentId));
            }
            return 0;
        }

        if (forward)
        {
            index++;
            if (index == _girlList.Count)
            {
                index = 0;
            }
        }
        else
        {
            index--;
            if (index < 0)
            {
                index = _girlList.Count - 1;
            }
        }

        return _girlList[index];
    }

    private void ChangeGirl(SwipeDirection dir)
    {
        GirlMgr mgr = GameManager.Instance.GirlMgr;

        // A left swipe moves forward through the list.
        int nextGirlId = FindNextGirlId(dir == SwipeDirection.Left);
        mgr.SelectGirlId = nextGirlId;

        // The next girl is loaded into the hidden view. When _isShowMain is true, imageSub is
        // visible, so imageMain receives her.
        if (_isShowMain)
        {
            imageMain.SetGirl(nextGirlId);
        }
        else
        {
            imageSub.SetGirl(nextGirlId);
        }


        // slideSelect gets the flag before it flips, so it knows which view slides out.
        slideSelect.OnSlideSelect(dir, _isShowMain);


        _isShowMain = !_isShowMain;
     }

    private void OnSwipCallBack(SwipeDirection dir)
    {
        // The timestamp is stored before the direction check, so a rejected vertical swipe still
        // restarts the gate. Example: with minTimeInterval 1.0 and the last accepted input at
        // 10.0, input at 10.6 is ignored and input at 11.2 is accepted.
        float interval = Time.realtimeSinceStartup;
        if(interval - _minSwipeInterval < minTimeInterval)
        {
            return;
        }

        _minSwipeInterval = interval;

        if (dir == SwipeDirection.Up || dir == SwipeDirection.Down)
        {
            return;
        }

        ChangeGirl(dir);
    }

    /// <summary>
    /// 左闪
    /// </summary>
    public void LeftNextGirl()
    {
        float interval = Time.realtimeSinceStartup;
        if (interval - _minSwipeInterval < minTimeInterval)
        {
            return;
        }

        _minSwipeInterval = interval;

        // The left button moves as a right swipe would, which means backward through the list.
        ChangeGirl(SwipeDirection.Right);
    }

    /// <summary>
    /// 右闪
    /// </summary>
    public void RightNextGirl()
    {
        float interval = Time.realtimeSinceStartup;
        if (interval - _minSwipeInterval < minTimeInterval)
        {
            return;
        }

        _minSwipeInterval = interval;
       
        ChangeGirl(SwipeDirection.Left);
    }
    public void OnReturn()
    {
        // The main panel is opened before this one closes.
        mainPanel.Open(false, false);
        _selfOpenClose.Close(false);
    }

    /// <summary>
    /// 便捷nav跳转打开姑娘
    /// </summary>
    public void OnOpenMainPanel()
    {
        MainSceneUIManager mainScene = SceneSingleton<MainSceneUIManager>.Instance; 
        if (mainScene != null)
        {
            mainScene.ClosePanel(PanelType.GirlsPanel);
        }
    }

    private void OnGirlSelectChange()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        UpdatePanelInfo();
    }
}
