/*
 * Drives a forced tutorial overlay made of a mask with a see-through hole, a clickable hit area
 * inside the hole, and an optional arrow with text. Guide code places these through
 * RefreshMaskPanel, which takes a world position, or RefreshMaskPanelV2, which takes a screen
 * position. Both do nothing until Start has found the UI camera and UIRoot. Clicks and presses on
 * the hit area are passed on through OnHitAreaClickEvent and OnHitAreaPressEvent, and a release is
 * sent when the panel starts closing. During a running battle for an already guided task, a skip
 * button asks twice before raising the SkipGuide level event.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ForceGuidePanel : MonoBehaviour
{
	//孔洞物体的根物体
	public Transform holeRoot;

    //渐变面板的根物体
    public Transform maskRoot;

    //渐变面板
    public UITextureAlphaClip maskTexture;

	//孔洞触发区
	public BoxCollider2D hitArea;

    //箭头根物体
    public Transform arrowRoot;

    //箭头的方向
    public Transform[] arrowDires;

	//箭头的文字
	public UILabel arrowContext;

    //跳过按钮
    public UIButton btnSkip;

    //面板是否已经初始化
    private bool _isInitialized = false;

    /// <summary>
    /// Camera that renders this panel's layer, used to convert between world and screen space.
    /// </summary>
    private Camera _uiCamera;

    /// <summary>
    /// Supplies the design height for scaling offsets to pixels. It may be null, in which case a
    /// scale of 1 is used.
    /// </summary>
    private UIRoot _root;

    private OpenClosePanel _openClosePanel;

	private void Awake()
	{
		// If any required widget is unassigned, the panel stays unhooked: no open, close or skip
		// handlers are registered.
		if( maskTexture == null || hitArea == null || arrowContext == null || arrowDires == null || 
            maskRoot == null || holeRoot == null || arrowRoot == null )
		{
			if( Global.DEBUG )
				Debug.LogWarning( "HolePanel 's Widget is miss" );
			
			return;
		}

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        if (btnSkip != null)
        {
            EventDelegate.Add(btnSkip.onClick, OnSkipGuide);
        }
	}

    void OnDestroy()
    {
        //移除回调
        if (_openClosePanel != null)
        {
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    //面板开始显示，设置跳过按钮
    private void OnPanelStartOpen(object param)
    {
        //是否显示跳过
        if (btnSkip != null)
        {
            GameManager gm = GameManager.Instance;

            bool battleRunning = gm.Battle.IsBattleRunning;
            bool isguied = gm.TaskMgr.IsAlreadyGuided();
            // The skip button shows only when both conditions hold; otherwise it is hidden for
            // this opening.
            btnSkip.gameObject.SetActive(battleRunning && isguied);

            if (Global.LOG)
                Debug.Log("open ForceGuidePanel");
        }
    }

    //跳过单次任务引导
    private void OnSkipGuide()
    {
        string text = LanUtil.GetLanStr(4312);
        AlertMgr alertMgr = AlertMgr.Instance;
        // First confirmation. A yes answer leads to a second prompt in OnCallBack.
        alertMgr.OpenYesOrNoPanel(text, OnCallBack);
    }

    //回调函数
    private void OnCallBack(bool yesOrNo)
    {
        // A no answer on either prompt ends the skip with no effect.
        if (!yesOrNo)
        {
            return;
        }

        string text = LanUtil.GetLanStr(4311);
        AlertMgr alertMgr = AlertMgr.Instance;
        alertMgr.OpenYesOrNoPanel(text, OnCallBackConfirm);
    }

    //回调函数
    private void OnCallBackConfirm(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        LevelManager levelMgr = LevelManager.Instance;
        // Reached only after both prompts were answered yes.
        levelMgr.OnLevelSceneEvent(LevelSceneEventType.SkipGuide);
    }

    //面板开始关闭
    private void OnPanelStartClose()
    {
        // Sends a release to press listeners, so a press that started before closing does not stay
        // active.
        OnHitAreaRelease();
    }

	private void Start()
	{
        _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        _root = NGUITools.FindInParents<UIRoot>(gameObject);

        // Refresh calls made before this point return at once, because the camera and root are
        // still unset.
        _isInitialized = true;
	}

    //透明可点击区域被点击
    public void OnHitAreaClick()
    {
        if (OnHitAreaClickEvent != null)
        {
            OnHitAreaClickEvent();
        }
    }

    //透明可点击区域被按下
    public void OnHitAreaPress()
    {
        if (OnHitAreaPressEvent != null)
        {
            OnHitAreaPressEvent(true);
        }
    }

    //透明可点击区域被释放
    public void OnHitAreaRelease()
    {
        if (OnHitAreaPressEvent != null)
        {
            OnHitAreaPressEvent(false);
        }
    }

    #region 新手指引1.0

    //指引面板点击回调
    public event Callback OnHitAreaClickEvent;

    //指引面板按压回调
    public event Callback<bool> OnHitAreaPressEvent;

    /// <summary>
    /// 刷新遮罩面板
    /// </summary>
    /// <param name="rootPosition">孔洞的坐标</param>
    /// <param name="hollowOffset">透明区的偏移</param>
    /// <param name="hollowSize">透明区的大小</param>
    /// <param name="arrowDir">箭头的方向</param>
    /// <param name="arrowPosition">箭头指向的位置</param>
    /// <param name="arrowContextId">箭头文字的文本ID</param>
    /// <param name="isShowMask">true为显示渐变面板，false为全透明</param>
    public void RefreshMaskPanel(Vector3 rootPosition, Vector2 hollowOffset, float hollowSize, 
                                ArrowDirection arrowDir, Vector2 arrowPosition, int arrowContextId, bool isShowMask, bool isEnableMask = true)
    {
        if (!_isInitialized)
            return;

        //定位孔洞根物体
        holeRoot.position = rootPosition;

        //刷新透明区
        if (hollowSize > 0)
        {
            // Converts UI units to pixels. Example: a screen height of 1080 with activeHeight 720
            // gives 1.5, so an offset of (20, 10) moves the mask hole by (30, 15) pixels.
            float scale = _root != null ? (float)Screen.height / (float)_root.activeHeight : 1f;
            Vector3 v = _uiCamera.WorldToScreenPoint(rootPosition);
			// The mask gets the hole centre in screen space, while the hit area gets the unscaled
			// offset as its local position.
			RefreshMask(isShowMask, new Vector2(v.x, v.y) + hollowOffset * scale, hollowOffset, hollowSize, isEnableMask);
        }

        //刷新箭头部分
        if (arrowContextId > 0)
        {
            // A text ID of 0 or less hides the arrow instead.
            arrowRoot.gameObject.SetActive(true);
            RefreshArrow(arrowDir, arrowPosition, arrowContextId);
        }
        else
        {
            //隐藏箭头部分
            arrowRoot.gameObject.SetActive(false);
        }
    }

    public void RefreshMaskPanelV2(Vector3 rootScreenPosition, Vector2 hollowOffset, float hollowSize,
                                ArrowDirection arrowDir, Vector2 arrowPosition, int arrowContextId, bool isShowMask, bool isEnableMask = true)
    {
        if (!_isInitialized)
            return;

        //定位孔洞根物体
        Vector3 rootPosition = _uiCamera.ScreenToWorldPoint(rootScreenPosition);
        // Takes only x and y from the converted point and keeps the hole root's own depth.
        holeRoot.position = new Vector3(rootPosition.x, rootPosition.y, holeRoot.position.z);

        //刷新透明区
        if (hollowSize > 0)
        {
            float scale = _root != null ? (float)Screen.height / (float)_root.activeHeight : 1f;
            // The screen position is given directly, so no world-to-screen conversion is needed
            // here.
            RefreshMask(isShowMask, new Vector2(rootScreenPosition.x, rootScreenPosition.y) + hollowOffset * scale, hollowOffset, hollowSize, isEnableMask);
        }

        //刷新箭头部分
        if (arrowContextId > 0)
        {
            arrowRoot.gameObject.SetActive(true);
            RefreshArrow(arrowDir, arrowPosition, arrowContextId);
        }
        else
        {
            //隐藏箭头部分
            arrowRoot.gameObject.SetActive(false);
        }
    }

    //刷新透明区
    private void RefreshMask(bool isShowMask, Vector2 hollowScreenPosition, Vector2 hollowPosition, float hollowSize, bool isEnableMask = true)
    {
        // With the mask disabled, only the hit area is updated, so the hole stays clickable
        // without a visible overlay.
        if (isEnableMask)
        {
            maskTexture.gameObject.SetActive(true);
            if (isShowMask)
            {//渐变面板
                maskTexture.Alpha = 1f;
                maskTexture.SetMask(hollowScreenPosition, new Vector2(hollowSize, hollowSize));
            }
            else
            {//全透明
                // Near-zero alpha leaves the mask almost invisible and sets no hole; the texture
                // object stays active.
                maskTexture.Alpha = 0.01f;
            }
        }
        else
        {
            maskTexture.gameObject.SetActive(false);
        }

        //刷新hit
        Vector3 hollowPos = new Vector3(hollowPosition.x, hollowPosition.y, 0);
        hitArea.transform.localPosition = hollowPos;
        // The hit area is a square with side hollowSize, the same size given to the mask hole.
        hitArea.size = new Vector3(hollowSize, hollowSize, 0);
    }

    //刷新箭头
    private void RefreshArrow(ArrowDirection arrowDir, Vector2 arrowPosition, int arrowContextId)
    {
        //箭头位置
        arrowRoot.localPosition = arrowPosition;

        //箭头文字
        arrowContext.text = LanUtil.GetLanStr(arrowContextId);

        // Only the child whose index equals the ArrowDirection value is shown. A value outside the
        // array hides every direction.
        for (int i = 0; i < arrowDires.Length; i++)
        {
            if (i == (int)arrowDir)
            {
                arrowDires[i].gameObject.SetActive(true);
            }
            else
            {
                arrowDires[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
