/*
 * Holds one VIP level's configuration row: its level number, a needed soul amount, privileges, two
 * int values, gift items, an IdPair and a reward list. The private fields are serialized by Unity,
 * and plain get/set properties expose them. The Parse methods fill the array and struct fields
 * from text through ConfigLoader and replace any earlier value. VipLevelConfigs keys its lookup
 * dictionary on VipLevel.
 */
using UnityEngine;

[System.Serializable]
public class VipLevelConfig
{
    [SerializeField]
    private int _vipLevel;
    [SerializeField]
    private int _needSoul;
    [SerializeField]
    private Privilege[] _privileges;
    [SerializeField]
    private int _descText;
    [SerializeField]
    private int _giftTitle;
    [SerializeField]
    private Gift[] _giftItem;
    [SerializeField]
    private IdPair _resourceID;
    [SerializeField]
    private RewardItem[] _vipGift;

    /// <summary>
    /// VipLevelConfigs uses this value as the dictionary key when it is rebuilt; changing it
    /// afterwards does not move the entry to a new key.
    /// </summary>
    public int VipLevel
    {
        get
        {
            return _vipLevel;
        }

        set
        {
            _vipLevel = value;
        }
    }

    public int NeedSoul
    {
        get
        {
            return _needSoul;
        }

        set
        {
            _needSoul = value;
        }
    }

    /// <summary>
    /// The getter returns the array itself, so changes a caller makes to its elements change this
    /// config.
    /// </summary>
    public Privilege[] Privileges
    {
        get
        {
            return _privileges;
        }

        set
        {
            _privileges = value;
        }
    }

    public int DescText
    {
        get
        {
            return _descText;
        }

        set
        {
            _descText = value;
        }
    }

    public int GiftTitle
    {
        get
        {
            return _giftTitle;
        }

        set
        {
            _giftTitle = value;
        }
    }

    public Gift[] GiftItem
    {
        get
        {
            return _giftItem;
        }

        set
        {
            _giftItem = value;
        }
    }

    public IdPair ResourceID
    {
        get
        {
            return _resourceID;
        }

        set
        {
            _resourceID = value;
        }
    }

    public RewardItem[] VipGift
    {
        get
        {
            return _vipGift;
        }

        set
        {
            _vipGift = value;
        }
    }


    /// <summary>
    /// The text format is whatever ConfigLoader.ParseArrayOfStruct reads; the result replaces the
    /// whole array.
    /// </summary>
    public void ParsePrivileges(string text)
    {
        _privileges = ConfigLoader.ParseArrayOfStruct<Privilege>(text);
    }

    public void ParseGiftItem(string text)
    {
        _giftItem = ConfigLoader.ParseArrayOfStruct<Gift>(text);
    }

    public void ParseVipGift(string text)
    {
        _vipGift = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

    /// <summary>
    /// Parses one IdPair rather than an array, unlike the other Parse methods.
    /// </summary>
    public void ParseResourceID(string text)
    {
        _resourceID = ConfigLoader.ParseStruct<IdPair>(text);
    }
}
