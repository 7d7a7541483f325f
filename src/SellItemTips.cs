/*
 * Small sell tooltip on its own OpenClosePanel: opening stores the item id and shows the config
 * price, and the sell button opens the sell panel with that id, closing this tooltip when the sell
 * panel starts closing.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SellItemTips : MonoBehaviour
{
	public UILabel sellPriceLable;
	public UIButton sellBtn;

	private OpenClosePanel _selfOpenClosePanel;
	
	private int _itemId;

	void Awake()
	{
		if (sellPriceLable == null || sellBtn == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}
		_selfOpenClosePanel = gameObject.GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnOpenStartEvent;
		EventDelegate.Add(sellBtn.onClick, OnSellClick);
	}

	void OnDestroy()
	{
		if (_selfOpenClosePanel != null)
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnOpenStartEvent;
		}
	}

	void OnOpenStartEvent(object param)
	{
		int itemId = -1;
		if (param != null)
		{
			ItemTipsParam pa = (ItemTipsParam)param;
			itemId = pa.itemId;
		}
		ItemConfig config = ConfigManager.Instance.Item.GetConfigById(itemId);
		if (config == null)
		{
			return;
		}
		// Set only when a config exists, so an unknown id leaves the last valid item in place.
		_itemId = itemId;
		sellPriceLable.text = config.Price.ToString();		
	}

	public void RefreshUI(object param)
	{
		if (_selfOpenClosePanel.IsOpened)
		{
			OnOpenStartEvent(param);
		}
		else
		{
			_selfOpenClosePanel.Open(false, param);
		}
	}

	void OnSellClick()
	{
		UIManager mgr = UIManager.Instance;
		if (mgr.OpenPanel(PanelType.SellItemPanel, false, _itemId))
		{
			OpenClosePanel panel = mgr.GetPanel(PanelType.SellItemPanel);
			// The handler removes itself on the first close, so each opened sell panel closes this
			// tooltip once.
			panel.OnCloseStartEvent += OnSellPanelStartClose;
		}
	}

	void OnSellPanelStartClose()
	{
		UIManager mgr = UIManager.Instance;
		mgr.GetPanel(PanelType.SellItemPanel).OnCloseStartEvent -= OnSellPanelStartClose;
		_selfOpenClosePanel.ClosePanel();
	}
}
