/*
 * Client side of a timed special shop. Server pushes replace the item list, open the shop and
 * start a per-second close countdown; a close message clears and closes it. Buy and refresh calls
 * check locally before sending requests, and a successful buy response lowers that item's
 * remaining count. The open state is mirrored into the system unlock manager, and items whose shop
 * base info disappears are pruned. Init must run after construction so base-info changes are
 * followed, and Destroy removes both sets of subscriptions and cancels the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialShopMgr : GameSystem
{
	private TimerEvent _timerEvent;
	private int _closeCountDown;
	private bool _isOpen;
	private List<ShopItemInfo> _shopItemList = new List<ShopItemInfo>();

	/// <summary>
	/// Network handlers are attached at construction. The shop base-info subscription waits for
	/// Init.
	/// </summary>
	public SpecialShopMgr()
	{
		Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
		protocol.OnResSpecialShopInfoMessage += ResSpecialShopInfo;
		protocol.OnResCloseSpecialShopMessage += ResCloseSpecialShop;
		protocol.OnResBuySpecialShopItemMessage += ResBuySpecialShopItem;
	}

	public event Callback OnShopRefreshEvent;
	public event Callback<ShopItemInfo> OnShopItemChangeEvent;
	public event Callback OnShopCloseCountDownTickEvent;

	public override void Destroy()
	{
		UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
		if (unityNetWork != null) {
			Protocol protocol = unityNetWork.Protocol;
			protocol.OnResSpecialShopInfoMessage -= ResSpecialShopInfo;
			protocol.OnResCloseSpecialShopMessage -= ResCloseSpecialShop;
			protocol.OnResBuySpecialShopItemMessage -= ResBuySpecialShopItem;
		}

		GameManager global = Singleton<GameManager>.Instance;
		if (global != null) {
			global.Shop.BaseInfoChangedEvent -= OnBaseInfoChanged;
		}


		if (_timerEvent != null) {
			_timerEvent.Cancel();
			_timerEvent = null;
		}
	}

	public override void Init()
	{
		Singleton<GameManager>.Instance.Shop.BaseInfoChangedEvent += OnBaseInfoChanged;
	}

	/// <summary>
	/// Resets to closed and empty on a fresh login. With IsOpen false, UpdateTimer only cancels a
	/// running countdown.
	/// </summary>
	public override void OnLogin(bool isInit)
	{
		if (!isInit)
			return;

		IsOpen = false;
		UpdateTimer();
		_shopItemList.Clear();
	}

	public override void OnStart(bool isInit)
	{
		if (!isInit)
			return;
	}

	public bool IsOpen
	{
		get { return _isOpen; }
		// The unlock manager is notified only when the state actually changes.
		private set {
			if (_isOpen == value) {
				return;
			}

			_isOpen = value;
			Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SpecialShop, value);
		}
	}

	public int CloseCountDown {
		get { return _closeCountDown; }
	}

	public List<ShopItemInfo> ShopItemList {
		get { return _shopItemList; }
	}

	private void ResSpecialShopInfo(Message message)
	{
		ResSpecialShopInfoMessage msg = message as ResSpecialShopInfoMessage;

		// The list object is replaced rather than merged, so ShopItemList returns a new instance
		// after every push.
		_shopItemList = msg.GetShopItemList();
		IsOpen = true;
		_closeCountDown = msg.CloseTime;
		// This comes after the countdown is set, because UpdateTimer starts a timer only when the
		// shop is open and the countdown is positive.
		UpdateTimer();
		if (OnShopRefreshEvent != null) {
			OnShopRefreshEvent();
		}
	}

	private void OnBaseInfoChanged()
	{
		if (!IsOpen) {
			return;
		}

		ShopMgr shop = Singleton<GameManager>.Instance.Shop;
		// The loop runs backwards so RemoveAt does not shift entries that have not been visited
		// yet.
		for (int i = _shopItemList.Count - 1; i >= 0; i--) {
			if (!shop.IsExistShopBaseInfo(_shopItemList[i].ShopItemId)) {
				_shopItemList.RemoveAt(i);
			}
		}

		if (OnShopRefreshEvent != null) {
			OnShopRefreshEvent();
		}
	}

	private void ResCloseSpecialShop(Message message)
	{
		_shopItemList.Clear();
		IsOpen = false;
		UpdateTimer();
	}

	private void ResBuySpecialShopItem(Message message)
	{
		ResBuySpecialShopItemMessage msg = message as ResBuySpecialShopItemMessage;
		// A nonzero Result is a failure, and the local remaining count is left unchanged.
		if (msg.Result != 0) { // failed
			if (Global.DEBUG) {
				Debug.LogWarning("special shop buy item failed :" + msg.Result);
			}

			return;
		}

		BoughtOneShopItem(msg.Index);
	}

	private void ReqRefreshShop()
	{
		ReqRefreshSpecialShopMessage msg = new ReqRefreshSpecialShopMessage();
		Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
	}

	private void ReqBuyShopItem(int index)
	{
		ReqBuySpecialShopItemMessage msg = new ReqBuySpecialShopItemMessage();
		msg.Index = index;
		Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
	}

	private void ReqShopInfo()
	{
		ReqSpecialShopInfoMessage msg = new ReqSpecialShopInfoMessage();
		Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
	}

	/// <summary>
	/// Mirrors a confirmed purchase by lowering ResNum. An item already at 0 is left alone and only
	/// logged.
	/// </summary>
	private void BoughtOneShopItem(int index)
	{
		ShopItemInfo item = GetShopItem(index);
		if (item.ResNum <= 0) {
			if (Global.DEBUG) {
				Debug.LogWarning("buy special shop item count error");
			}

			return;
		}

		item.ResNum--;
		if (OnShopItemChangeEvent != null) {
			OnShopItemChangeEvent(item);
		}
	}

	private void UpdateTimer()
	{
		// The running timer is always cancelled first, so at most one countdown is active.
		if (_timerEvent != null) {
			_timerEvent.Cancel();
			_timerEvent = null;
		}

		if (IsOpen && _closeCountDown > 0) {
			_timerEvent = Singleton<TimerEventMgr>.Instance.Add(1, UpdateCloseTime, 0, 1, TimeType.Unscaled);
		}
	}

	private void UpdateCloseTime()
	{
		// Example: CloseTime 3 ticks down to 2, 1 and 0, raising the tick event each time. The
		// next call stops the timer and asks the server for fresh shop info.
		if (_closeCountDown == 0) {
			_timerEvent.Cancel();
			_timerEvent = null;
			ReqShopInfo();
		} else {
			_closeCountDown--;
			if (OnShopCloseCountDownTickEvent != null) {
				OnShopCloseCountDownTickEvent();
			}
		}
	}

	public ShopItemInfo GetShopItem(int index)
	{
		for (int i = 0; i < _shopItemList.Count; i++) {
			ShopItemInfo item = _shopItemList[i];
			if (item.Index == index) {
				return item;
			}
		}

		if (Global.DEBUG) {
			Debug.LogWarning(string.Format("Invalid special shop item index: {0}", index));
		}

		return null;
	}

	/// <summary>
	/// Prices by purchase count. Example: Times 5 and ResNum 3 mean 2 were bought, so the premium
	/// for the 3rd purchase applies; a Price of 100 and a premium of 1.5 give 150.
	/// </summary>
	public static int GetItemPrice(ShopItemInfo shopItem)
	{
		ShopBaseInfo baseInfo = Singleton<GameManager>.Instance.Shop.GetShopBaseInfo(shopItem.ShopItemId);

		// times
		int boughtTimes = baseInfo.Times - shopItem.ResNum;

		// premium
		float premium = Singleton<ConfigManager>.Instance.StorePremiumConfig.GetPremium(baseInfo.PremiumType, boughtTimes + 1);

		int price = MathUtil.RoundToInt(baseInfo.Price * premium);

		return price;
	}

	public static bool CheckItemPrice(ShopItemInfo shopItem)
	{
		int price = GetItemPrice(shopItem);

		GameManager gameManager = Singleton<GameManager>.Instance;

		ShopBaseInfo baseInfo = gameManager.Shop.GetShopBaseInfo(shopItem.ShopItemId);
		CurrencyType currencyType = (CurrencyType)baseInfo.PriceType;
		int currency = gameManager.MainPlayer.GetCurrency(currencyType);
		return currency >= price;
	}

	/// <summary>
	/// 检测某个物品数量是否满足购买100%的要求
	/// </summary>
	/// <param name="shopItem">Shop item.</param>
	public CheckBuyResult CanBuyShopItem(ShopItemInfo shopItem)
	{
		// Checks run in a fixed order: open, sold out, still on sale, item cap, then currency. The
		// first failure is returned.
		if (!_isOpen) {
			return CheckBuyResult.NotOpen;
		}
			
		if (shopItem.ResNum <= 0) {
			return CheckBuyResult.SellOut;
		}

		ConfigManager cm = Singleton<ConfigManager>.Instance;
		GameManager gm = Singleton<GameManager>.Instance;

		ShopBaseInfo baseInfo = gm.Shop.GetShopBaseInfo(shopItem.ShopItemId);
		if (baseInfo == null) {
			return CheckBuyResult.NotSell;
		}
			
		// check item count with item's maxcount
		ItemInfo itemInfo = baseInfo.ShopItemDetail;
		int itemId = itemInfo.ItemId;
		int itemCount = gm.ItemMgr.GetItemCount(itemId);
		ItemConfig itemCfg = cm.Item.GetConfigById(itemId);
		// Example: holding 98 of an item with Maxcount 100, buying a pack of 5 gives 103 > 100,
		// which returns MaxNum.
		if (itemInfo.ItemCount + itemCount > itemCfg.Maxcount) {
			return CheckBuyResult.MaxNum;
		}
			
		// Check Item Price
		int price = GetItemPrice(shopItem);
		CurrencyType currencyType = (CurrencyType)baseInfo.PriceType;
		int currency = gm.MainPlayer.GetCurrency(currencyType);
		if (currency < price) {
			return CheckBuyResult.CurrencyNotEnough;
		}

		return CheckBuyResult.Success;
	}

	/// <summary>
	/// Only sends the request. ResNum changes when the success response arrives.
	/// </summary>
	public CheckBuyResult BuyShopItem(int index)
	{
		ShopItemInfo shopItem = GetShopItem(index);
		if (shopItem == null) {
			return CheckBuyResult.NotSell;
		}

		CheckBuyResult ret = CanBuyShopItem(shopItem);
		if (ret == CheckBuyResult.Success) {
			ReqBuyShopItem(index);
		}

		return ret;
	}

	public bool CanRefreshShop()
	{
		// The refresh price is read from setting id 1 and compared with the player's soul.
		SpecialStoreSetting setting = Singleton<ConfigManager>.Instance.SpecialStoreSetting.GetConfigById(1);

		int soul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
		return soul >= setting.RefreshPrice;
	}

	public bool RefreshShop()
	{
		if (CanRefreshShop()) {
			ReqRefreshShop();
			return true;
		}
		else {
			return false;
		}
	}

	public CurrencyType GetItemCurrencyType(int index)
	{
		ShopItemInfo shopItem = GetShopItem(index);
		ShopBaseInfo baseInfo = Singleton<GameManager>.Instance.Shop.GetShopBaseInfo(shopItem.ShopItemId);
		return (CurrencyType)baseInfo.PriceType;
	}
}
