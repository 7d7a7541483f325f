/*
 * One entry in the FAQ type list: it holds a type id and a label, and on click asks the strategy
 * panel to show FAQs of that type.
 */
using UnityEngine;

public class FAQSelectItem : MonoBehaviour {

	public UILabel nameLabel;
    public StrategyPanel strategyPanel;

    /// <summary>
    /// -1 stands for all types, matching the no-filter value of FAQContent.UpdateFAQ. It stays -1
    /// until UpdateSelectInfo runs.
    /// </summary>
    private int _typeId = -1;

    private void Awake()
    {
        if (nameLabel == null || strategyPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FAQSelectItem bind error");
            }
            return;
        }
    }

    public void UpdateSelectInfo(FAQTypeConfig config)
    {
        _typeId = config.TypeID;
        nameLabel.text = LanUtil.GetLanStr(config.NameID);
    }

    public void SetSelectAllTag()
    {
        _typeId = -1;
        nameLabel.text = LanUtil.GetLanStr(100502);
    }

    public void OnClick()
    {
        strategyPanel.UpdateFAQConent(_typeId);
    }
}
