/*
 * Moves one commodity over a stream as four ints, a nested ItemInfo bean, then four more ints;
 * Deserialize reads the same sequence, and the properties just expose the fields.
 */
using System.IO;

/// <summary>
/// One shop commodity as configured by the server: the item sold, its price and premium type, how many times it can be bought and its texts and icon.
/// </summary>
public class ShopBaseInfo : IMessageSerialize {
	private int _commodityID;
	/// <summary>
	/// Name, description and icon are carried as ints rather than as text or asset paths.
	/// </summary>
	private int _commodityName;
	private int _commodityDesc;
	private int _commodityIcon;
	/// <summary>
	/// Starts as an empty ItemInfo, so Serialize of a fresh instance writes a bean instead of
	/// passing null to WriteBean.
	/// </summary>
	private ItemInfo _shopItemDetail = new ItemInfo();
	private int _priceType;
	private int _price;
	private int _premiumType;
	private int _times;

	public ShopBaseInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityID);
		SerializeUtils.WriteInt(stream, _commodityName);
		SerializeUtils.WriteInt(stream, _commodityDesc);
		SerializeUtils.WriteInt(stream, _commodityIcon);
		// The nested bean sits between the icon and the price type, so the four fields after it
		// are read from the right place only if ItemInfo reads back exactly what it wrote.
		SerializeUtils.WriteBean(stream, _shopItemDetail);
		SerializeUtils.WriteInt(stream, _priceType);
		SerializeUtils.WriteInt(stream, _price);
		SerializeUtils.WriteInt(stream, _premiumType);
		SerializeUtils.WriteInt(stream, _times);
	}

	public void Deserialize(Stream stream) {
		_commodityID = SerializeUtils.ReadInt(stream);
		_commodityName = SerializeUtils.ReadInt(stream);
		_commodityDesc = SerializeUtils.ReadInt(stream);
		_commodityIcon = SerializeUtils.ReadInt(stream);
		// Replaces the existing ItemInfo object, so a reference taken earlier from ShopItemDetail
		// is not updated.
		_shopItemDetail = SerializeUtils.ReadBean<ItemInfo>(stream);
		_priceType = SerializeUtils.ReadInt(stream);
		_price = SerializeUtils.ReadInt(stream);
		_premiumType = SerializeUtils.ReadInt(stream);
		_times = SerializeUtils.ReadInt(stream);
	}

	public int CommodityID {
		get { return _commodityID; }
		set { _commodityID = value; }
	}
	public int CommodityName {
		get { return _commodityName; }
		set { _commodityName = value; }
	}
	public int CommodityDesc {
		get { return _commodityDesc; }
		set { _commodityDesc = value; }
	}
	public int CommodityIcon {
		get { return _commodityIcon; }
		set { _commodityIcon = value; }
	}
	public ItemInfo ShopItemDetail {
		get { return _shopItemDetail; }
		set { _shopItemDetail = value; }
	}
	public int PriceType {
		get { return _priceType; }
		set { _priceType = value; }
	}
	public int Price {
		get { return _price; }
		set { _price = value; }
	}
	public int PremiumType {
		get { return _premiumType; }
		set { _premiumType = value; }
	}
	public int Times {
		get { return _times; }
		set { _times = value; }
	}
}
