/*
 * Builds the FAQ type selection list once, at Awake. The template becomes the all-types entry, and
 * one clone per FAQ type config is added under the grid. Each opening of the attached
 * OpenClosePanel only scrolls the list back to its start; the entries are never rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class FAQSelectPanel : MonoBehaviour {

	public FAQSelectItem templateSelectItem;
    public UIGrid selectGrid;
    public UIScrollView uiScrollView;

    private List<FAQSelectItem> _selectList;
    private OpenClosePanel _openClose;

    private void Awake()
    {
        if (templateSelectItem == null || selectGrid == null || uiScrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FAQSelectPanel bind error");
            }
            return;
        }
       

        InitSelectItem();
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
    }

    private void OnOpenStart(object param)
    {
        uiScrollView.ResetPosition();
    }

    private void InitSelectItem()
    {
        _selectList = new List<FAQSelectItem>();
        templateSelectItem.SetSelectAllTag();
        // The template is named 0 and the clones 1, 2, 3 and so on, in the order the config
        // dictionary yields its values.
        templateSelectItem.gameObject.name = "0";
        Transform itemTransform = templateSelectItem.transform;
        var configDic = Singleton<ConfigManager>.Instance.FaqTypeConfig.Configs;
        int index = 1;

        foreach(var config in configDic.Values)
        {
            // Cloning happens after SetSelectAllTag, so each clone starts as an all-types entry
            // until UpdateSelectInfo overwrites it.
            FAQSelectItem item = Instantiate(templateSelectItem, itemTransform.position, itemTransform.rotation);
            Transform copyTransform = item.transform;
            copyTransform.parent = selectGrid.transform;
            copyTransform.localScale = Vector3.one;
            copyTransform.localRotation = itemTransform.localRotation;

            item.UpdateSelectInfo(config);
            item.gameObject.name = index.ToString();
            _selectList.Add(item);
            index++;
        }
    }

    public void OnClose()
    {
        _openClose.Close(false);
    }
}
