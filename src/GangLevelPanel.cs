/*
 * Builds a scrollable list with one privilege entry for every gang level from 0 up to the maximum,
 * and shows the gang's flag, level and experience progress above it. The list is built once in
 * Awake. The template item becomes level 0, and clones are named with their level number so the
 * grid's custom sort can order them numerically. When the panel starts opening, or the gang level
 * changes while it is open, three steps run in order: each item's current-level tag is refreshed,
 * the header info is updated, and the list scrolls to the current level. Experience changes
 * refresh only the header.
 */
using UnityEngine;

/// <summary>
/// 角斗场等级
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangLevelPanel : MonoBehaviour
{
    /******************** 发布在inspector上的uis ********************/

    /// <summary>
    /// 帮派图标
    /// </summary>
    public GangFlagInfo gangFlagIco;

    /// <summary>
    /// 角斗场当前等级标签
    /// </summary>
    public UILabel gangCurLevelLab;

    /// <summary>
    /// 角斗场经验进度文本
    /// </summary>
    public UILabel expProgressLab;

    /// <summary>
    /// 角斗场经验进度条
    /// </summary>
    public UIProgressBar progress;

    /// <summary>
    /// 满级标签
    /// </summary>
    public GameObject maxLevelTagObj;

    /// <summary>
    /// 未满级标签
    /// </summary>
    public GameObject noMaxLevelTagObj;

    /// <summary>
    /// 描述文本
    /// </summary>
    public UILabel desLab;

    /// <summary>
    /// 角斗场等级特权列表
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// 角斗场等级特权模板
    /// </summary>
    public GangLevelPriviegeItem templateItem;

    /// <summary>
    /// 角斗场等级特权滚动条
    /// </summary>
    public UIScrollView uiScrollView;

    /// <summary>
    /// 描述框移动距离
    /// </summary>
    public float descItemMoveDistance;

    /******************** 发布在inspector上的uis ********************/

    /// <summary>
    /// 角斗场等级特权列表
    /// </summary>
    private System.Collections.Generic.List<GangLevelPriviegeItem> _itemList;

    /// <summary>
    /// 该面板的开关控件
    /// </summary>
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        // 绑定检查
        if (gangFlagIco == null ||
            gangCurLevelLab == null ||
            expProgressLab == null ||
            progress == null ||
            maxLevelTagObj == null ||
            noMaxLevelTagObj == null ||
            grid == null ||
            templateItem == null ||
            uiScrollView == null ||
            desLab == null)
        {
            // If any inspector binding is missing, the panel returns here without subscribing to
            // events or building the list; the warning is logged only when Global.DEBUG is set.
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangLevelPanel bind error");
            }
            return;
        }

        // RequireComponent on the class keeps an OpenClosePanel on the same object for this
        // lookup.
        _openClosePanel = GetComponent<OpenClosePanel>();
        // Every opening refreshes tags, header and scroll position, so changes that arrive while
        // the panel is closed are picked up then.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gameManager = Singleton<GameManager>.Instance;
        // Level changes refresh everything while the panel is open; experience changes arrive
        // through the gang attribute event and refresh only the header.
        gameManager.GangLevelMgr.OnGangLevelChangeEvent += OnGangLevelChange;
        gameManager.GangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;

        // The description is a localized string looked up by id and set once, not on each opening.
        desLab.text = LanUtil.GetLanStr(4912);
        // The privilege list is built only here and is reused across every opening of the panel.
        InitGangLevelPrivilegeItem();
    }

    /// <summary>
    /// 析构
    /// </summary>
    private void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Unsubscribing is skipped when the GameManager instance is null at teardown.
        if (null != gameManager)
        {
            gameManager.GangLevelMgr.OnGangLevelChangeEvent -= OnGangLevelChange;
            gameManager.GangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
        }
    }

    /// <summary>
    /// 当面板开启时
    /// </summary>
    /// <param name="param"></param>
    private void OnPanelStartOpen(System.Object param)
    {
        // Tags are refreshed before the header and the scroll, and the same three steps run again
        // on a level change.
        UpdateCurLevelTag();
        UpdateBaseInfo();
        TurnCurGangLevelItem();
    }

    /// <summary>
    /// 角斗场等级改变响应
    /// </summary>
    private void OnGangLevelChange()
    {
        // Events that arrive while the panel is closed are dropped; OnPanelStartOpen redraws
        // everything on the next opening.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateCurLevelTag();
        UpdateBaseInfo();
        TurnCurGangLevelItem();
    }

    /// <summary>
    /// 当帮派属性改变时
    /// </summary>
    /// <param name="type">角斗场类型</param>
    private void OnGangAttributeChange(GangAttribute type)
    {
        // Only GangExp changes matter here, because level changes have their own handler.
        if (!_openClosePanel.IsOpened || type != GangAttribute.GangExp)
        {
            return;
        }
        UpdateBaseInfo();
    }

    /// <summary>
    /// 初始化角斗场等级特权列表
    /// </summary>
    private void InitGangLevelPrivilegeItem()
    {
        // The grid orders children with SortItem, which parses the numeric names given below.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = SortItem;

        _itemList = new System.Collections.Generic.List<GangLevelPriviegeItem>();

        Transform templeteTra = templateItem.transform;

        // The template itself serves as the level 0 item, so list index equals level; with
        // MaxGangLevel 5 the list holds six items, levels 0 to 5.
        _itemList.Add(this.templateItem);
        templateItem.InitGangLevelInfo(0);
        // Names are level numbers as text because SortItem converts them back to ints.
        templateItem.name = "" + 0;

        Transform parentTra = this.grid.transform;

        int maxGangLevel = Singleton<GameManager>.Instance.GangLevelMgr.MaxGangLevel;

        for (int i = 1; i <= maxGangLevel; i++)
        {
            GangLevelPriviegeItem curGangLevelPriviegeItem = UnityEngine.Object.Instantiate(this.templateItem, templeteTra.position, templeteTra.rotation) as GangLevelPriviegeItem;
            Transform curTra = curGangLevelPriviegeItem.transform;
            // After reparenting, local scale is forced to one and local rotation is copied from
            // the template so each clone matches it under the grid.
            curTra.parent = parentTra;
            curTra.localScale = Vector3.one;
            curTra.localRotation = templeteTra.localRotation;
            curGangLevelPriviegeItem.InitGangLevelInfo(i);
            curGangLevelPriviegeItem.name = "" + i;

            _itemList.Add(curGangLevelPriviegeItem);
        }

        // This flags the grid to lay itself out on its next update, once all clones exist.
        this.grid.repositionNow = true;
    }

    /// <summary>
    /// 根据当前级别更新标签
    /// </summary>
    private void UpdateCurLevelTag()
    {
        // Each item compares its own stored level with the current gang level, so at most the item
        // with the matching level shows its tag.
        for (int i = 0, length = _itemList.Count; i < length; i++)
        {
            _itemList[i].UpdateCurGangLevelTag();
        }
    }

    /// <summary>
    /// 更新基本信息
    /// </summary>
    private void UpdateBaseInfo()
    {
        // 显示帮徽
        int flag = Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.Flag;
        gangFlagIco.Init(flag);

        GangLevelMgr gangLevelMgr = Singleton<GameManager>.Instance.GangLevelMgr;
        // At max level the bar is filled and the level and exp labels are left as they were; the
        // max-level tag replaces them.
        if (gangLevelMgr.IsMaxLevel())
        {
            maxLevelTagObj.SetActive(true);
            noMaxLevelTagObj.SetActive(false);
            progress.value = 1;
        }
        else
        {
            maxLevelTagObj.SetActive(false);
            noMaxLevelTagObj.SetActive(true);

            // 显示Level tag
            int curLevel = gangLevelMgr.GangLevel;
            gangCurLevelLab.text = string.Format(LanUtil.GetLanStr(4506), curLevel);

            // 显示经验
            int currExp = gangLevelMgr.GetCurExpBalance();
            // The requirement is the experience needed between the current level and the next one.
            int maxExp = gangLevelMgr.GetRequireExpToUpgrade(curLevel, curLevel + 1);
            expProgressLab.text = string.Format(LanUtil.GetLanStr(4686), currExp, maxExp);
            // Multiplying by 1f makes this a float division; with currExp 30 and maxExp 120 the
            // bar reads 0.25, whereas integer division would give 0.
            progress.value = currExp * 1f / maxExp;
        }
    }

    /// <summary>
    /// 角斗场等级排序算法
    /// </summary>
    /// <param name="item1">相对于<param name="item2"></param></param>
    /// <param name="item2">相对于<param name="item1"></param></param>
    /// <returns>0表示相等,-1表示小于,1表示大于</returns>
    /// <exception cref="System.FormatException">转换数字格式出错</exception>
    private static int SortItem(Transform item1, Transform item2)
    {
        // Comparing the names as numbers puts "10" after "9", which a string comparison would not.
        // Convert.ToInt32 throws FormatException on a name that is not numeric.
        int v1 = System.Convert.ToInt32(item1.name);
        int v2 = System.Convert.ToInt32(item2.name);

        return v1.CompareTo(v2);
    }

    /// <summary>
    /// 通知控件，该看当前可以看啥了
    /// </summary>
    private void TurnCurGangLevelItem()
    {
        GangLevelMgr gangLevelMgr = Singleton<GameManager>.Instance.GangLevelMgr;
        int curLevel = gangLevelMgr.GangLevel;
        // At max level the offset uses one level less; for example, at max level 10 the list moves
        // 9 steps.
        if (gangLevelMgr.IsMaxLevel())
        {
            curLevel--;
        }

        // 显示自己角斗场等级对应的具体的特权
        uiScrollView.ResetPosition();
        // Each level shifts the list left by descItemMoveDistance; with a distance of 200 at level
        // 3 the list moves to x = -600.
        uiScrollView.MoveRelative(new Vector3(-this.descItemMoveDistance * curLevel, 0));

    }
}
