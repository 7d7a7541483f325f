/*
 * Quantity picker for selling an item: buttons and a slider adjust SellCount, which is clamped to
 * the owned count and mirrored into the amount, slider and total-price displays. Confirm sends the
 * request through ItemManager and marks a sale as pending. The item-change event then reports the
 * income and closes the panel, while an items-system error clears the pending state and shows a
 * matching message. The open param is read as an int item id.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SellPanel : MonoBehaviour
{
	public UILabel sellAmountLabel;
	public UILabel totalSellPriceLabel;
	public UIButton minusItemBtn;
	public UIButton addItemBtn;
	public UIButton confirmBtn;
	public UIButton cancelBtn;
	public UISlider amountSlider;

	private int _sellCount = 1;
	private int SellCount
	{
		set
		{ 
			// Clamped to 1..ItemCount and applied only on change; e.g. with 5 owned, setting 7
			// stores 5. Sets are ignored before an item is loaded.
			if (_itemInfo == null)
			{
				return;
			}
			value = Mathf.Clamp(value, 1, _itemInfo.ItemCount);
			if (_sellCount == value)
			{
				return;
			}
			_sellCount = value;
			UpdateSellInfo();
		}
		get
		{
			return _sellCount;
		}
	}

	private bool _isSellingItem = false;
	private bool IsSellingItem
	{
		set
		{
			if (_isSellingItem == value)
			{
				return;
			}
			_isSellingItem = value;
			// Confirm stays disabled while a sale request is pending so it cannot be sent twice.
			confirmBtn.isEnabled = !_isSellingItem;
		}
		get
		{
			return _isSellingItem;
		}
	}

	private ItemInfo _itemInfo;
	private ItemConfig _itemConfig;
	private OpenClosePanel _selfOpenClosePanel;


	void Awake()
	{
		if (sellAmountLabel == null || totalSellPriceLabel == null || minusItemBtn == null || addItemBtn == null
			|| confirmBtn == null || cancelBtn == null || amountSlider == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}
		_selfOpenClosePanel = gameObject.GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		GameManager gameManager = GameManager.Instance;
		gameManager.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
		gameManager.ErrorMgr.OnErrorEvent += OnResErrorEvent;
		EventDelegate.Add(addItemBtn.onClick, AddSellCount);
		EventDelegate.Add(minusItemBtn.onClick, MinusSellCount);
		EventDelegate.Add(cancelBtn.onClick, CancelSell);
		EventDelegate.Add(confirmBtn.onClick, ConfirmSell);
		EventDelegate.Add(amountSlider.onChange, OnSliderChanged);
	}

	void OnDestroy()
	{
		if (_selfOpenClosePanel != null)
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		GameManager gameManager = GameManager.Instance;
		if (gameManager != null)
		{
			gameManager.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
			gameManager.ErrorMgr.OnErrorEvent -= OnResErrorEvent;
		}
	}

	void OnPanelStartOpen(object param)
	{
		int itemId = (int)param;
		_itemInfo = GameManager.Instance.ItemMgr.GetItemInfo(itemId);
		if (_itemInfo == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Invalid ItemId: {0}", itemId));
			}
			return;
		}
		_itemConfig = ConfigManager.Instance.Item.GetConfigById(itemId);
		// SellCount's setter skips UpdateSellInfo when the count is already 1, so the explicit
		// call below is needed to refresh the labels for the new item.
		SellCount = 1;
		IsSellingItem = false;
		UpdateSellInfo();
		bool bHasItems =_itemInfo.ItemCount > 1;
		// With a single item the slider's background collider is disabled, so the slider cannot be
		// dragged.
		amountSlider.backgroundWidget.GetComponent<BoxCollider2D>().enabled = bHasItems;
	}

	void UpdateSellInfo()
	{
		sellAmountLabel.text = _sellCount.ToString();
		// The slider shows the fraction sold, e.g. 2 of 8 is 0.25; if this set raises onChange,
		// OnSliderChanged maps it back to 0.25 × 8 = 2 and the equal count is ignored.
		amountSlider.value = (float)_sellCount / _itemInfo.ItemCount;
		totalSellPriceLabel.text = (_sellCount * _itemConfig.Price).ToString();
	}

	void OnItemInfoChanged(ItemInfo info, int oldCount)
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		int itemId = _itemInfo.ItemId;
		// Reacts only to a real count change of this item while a sale is pending; the income uses
		// the count ItemMgr reports as sold, not SellCount.
		if (!IsSellingItem || itemId != info.ItemId || info.ItemCount == oldCount)
		{
			return;
		}
		ItemInfo sellItemInfo = GameManager.Instance.ItemMgr.SellItemInfo;
		int totalSellPrice = _itemConfig.Price * sellItemInfo.ItemCount;
		AlertMgr.Instance.OpenYesPanel(string.Format(LanUtil.GetLanStr(3947), totalSellPrice));
		_selfOpenClosePanel.ClosePanel();
	}

	void OnResErrorEvent(SystemType system, int errorType, int errorId)
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		if (system != SystemType.Items)
		{
			return;
		}
		MessageError msgError = (MessageError)errorId;
		// Any items-system error clears the pending flag and re-enables confirm, even for codes
		// without a message below.
		IsSellingItem = false;
		if (msgError == MessageError.ITEM_SELL_CD)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3948));
		}
		else if (msgError == MessageError.ITEM_SELL_NULL)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3949));
		}
		else if (msgError == MessageError.ITEM_SELL_ERROR)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3950));
		}
		else if (msgError == MessageError.ITEM_SELL_MAX_NUM)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3951));
		}
		else if (msgError == MessageError.ITEM_SELL_MAX_GOLD)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3952));
		}
		else if (msgError == MessageError.ITEM_NOT_SELL)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(4453));
		}
	}

	void AddSellCount()
	{
		SellCount += 1;
	}

	void MinusSellCount()
	{
		SellCount -= 1;
	}

	void CancelSell()
	{
		_selfOpenClosePanel.ClosePanel();
	}

	void ConfirmSell()
	{
		ItemManager itemMgr = GameManager.Instance.ItemMgr;
		SellItemResult result = itemMgr.ReqSellItem(_itemInfo.ItemId, SellCount);
		// Failed local checks show a message and leave no sale pending; results not listed here
		// change nothing.
		if (result == SellItemResult.InvalidItemId)
		{			
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3949));
			return;
		}
		if (result == SellItemResult.SellAmountTooSmall)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3953));
			return;
		}
		if (result == SellItemResult.SellAmountTooLarge)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3951));
			return;
		}
		if (result == SellItemResult.ExceedMaxGold)
		{
			AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(3958));
			return;
		}
		if (result == SellItemResult.Success)
		{
			IsSellingItem = true;
		}
	}

	void OnSliderChanged()
	{
		if (_itemInfo == null)
		{
			return;
		}
		// Slider position is scaled by the owned count and rounded, e.g. 0.6 × 5 = 3; a result of
		// 0 is raised to 1 by the SellCount clamp.
		SellCount = Mathf.RoundToInt(amountSlider.value * _itemInfo.ItemCount);
	}
}

/// <summary>
/// Open param that carries an item id and whether the panel should sell or use it.
/// </summary>
public struct UsePanelParam
{
	public int itemId;
	public ItemUseType useType;

	public UsePanelParam(int itemId, ItemUseType useType)
	{
		this.itemId = itemId;
		this.useType = useType;
	}
}
