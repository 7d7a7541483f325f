/*
 * Hosts the strategy guide: a scrolling list of type buttons built from StrategyConfig, plus an
 * FAQ selection dropdown. It also holds a strategy content panel and an FAQ content panel, which
 * are shown one at a time. Type buttons lead to UpdateStrategyContent and FAQ selection to
 * UpdateFAQConent. Each opening returns to the strategy view with the first type button selected.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class StrategyPanel : MonoBehaviour 
{
	public StrategyTypeItem templateTypeItem;
	public UIGrid typeUIGrid;
	public UIScrollView typeUIScrollView;
	/// <summary>
	/// One clone of the template per config, in dictionary iteration order.
	/// </summary>
	private List<StrategyTypeItem> _typeList;

    //攻略
    public OpenClosePanel strategyContentPanel;
    //常见问题
    public OpenClosePanel faqContentPanel;
    //常见问题下拉框
    public OpenClosePanel faqSelectPanel;
    private OpenClosePanel _openClosePanel;
    //默认选中的攻略按钮
    private UIToggle _defaultToggle;

    private void Awake()
    {
        // If any binding is missing, no items are built and the open handler is not registered.
        if (templateTypeItem == null || typeUIGrid == null || typeUIScrollView == null || strategyContentPanel == null || 
            faqContentPanel == null || faqSelectPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("StrategyPanel bind error");

            return;
        }

        InitTypeItem();
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

    private void InitTypeItem()
    {
        Dictionary<int, StrategyConfig> configs = ConfigManager.Instance.StrategyConfig.Configs;

        Transform templeteTransform = templateTypeItem.transform;
        _typeList = new List<StrategyTypeItem>();

        foreach (StrategyConfig config in configs.Values)
        {
            // Each clone starts at the template's world position and rotation. It is then moved
            // under the grid with unit scale.
            StrategyTypeItem item = GameObject.Instantiate(templateTypeItem, templeteTransform.position, templeteTransform.rotation) as StrategyTypeItem;
            Transform itemTransform = item.transform;
            itemTransform.parent = typeUIGrid.transform;
            itemTransform.localScale = Vector3.one;
            itemTransform.localRotation = templeteTransform.localRotation;

            item.UpdateTypeItemInfo(config);

            _typeList.Add(item);
        }

        // The template is hidden, so only the clones appear in the grid.
        templateTypeItem.gameObject.SetActive(false);

        // Needs at least one StrategyConfig. The first clone's toggle is the one each opening
        // selects.
        _defaultToggle = _typeList[0].GetComponent<UIToggle>();

        // Lets UIGrid lay out the new children on its next update.
        typeUIGrid.repositionNow = true;
    }

    private void OnOpenStart(object param)
    {
        typeUIScrollView.ResetPosition();

        //关闭FAQ
        faqContentPanel.Close(false);

        strategyContentPanel.Open();

        // Assigning true to a toggle that is already on changes nothing, so in that case the
        // current content's scroll view is reset directly. Otherwise the toggle is switched on.
        if (_defaultToggle.value)
        {
            StrategyContent content = strategyContentPanel.GetComponent<StrategyContent>();
            content.ResetScrollView();
        }
        else
        {
            _defaultToggle.value = true;
        }
    }

    //打开常见问题界面
    public void OpenFAQContentPanel()
    {
        strategyContentPanel.Close(false);
        faqContentPanel.Open();
    }

    //点击选择常见问题
    public void OpenFAQSelectPanel()
    {
        faqSelectPanel.Open();
    }

    /// <summary>
    /// 攻略按钮触发面板显示
    /// </summary>
    public void UpdateStrategyContent(StrategyConfig config)
    {
        // Opens strategy content only when needed and closes FAQ if it is open, so afterwards only
        // the strategy view is open.
        if (!strategyContentPanel.IsOpened)
        {
            strategyContentPanel.Open();
        }

        //关闭FAQ
        if (faqContentPanel.IsOpened)
        {
            faqContentPanel.Close(false);
        }

        StrategyContent content = strategyContentPanel.GetComponent<StrategyContent>();
        content.UpdateContent(config);
    }

    /// <summary>
    /// FAQ面板数据填充
    /// </summary>
    /// <param name="typeId"></param>
    public void UpdateFAQConent(int typeId)
    {
        // Works like UpdateStrategyContent in reverse: strategy content is closed and FAQ is
        // opened before it is filled for typeId.
        if (strategyContentPanel.IsOpened)
        {
            strategyContentPanel.Close(false);
        }

        if (!faqContentPanel.IsOpened)
        {
            faqContentPanel.Open();
        }
        
        FAQContent content = faqContentPanel.GetComponent<FAQContent>();
        content.UpdateFAQ(typeId);
    }

    public void ClosePanel()
    {
        MainSceneUIManager sceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (sceneUIMgr != null)
        {
            // Closing goes through the scene UI manager, not through this panel's own
            // OpenClosePanel.
            sceneUIMgr.ClosePanel(PanelType.StrategyPanel);
        }
    }
}
