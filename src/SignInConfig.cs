/*
 * Holds one sign-in reward row: an Id and one SignRewardItem per calendar month. Each month's item
 * sits in its own serialized field. It is filled either through its property or by the matching
 * Parse method, which hands the raw cell text to ConfigLoader.ParseStruct. GetCurMonthReward maps
 * a month number to the right field.
 */
using System;
using UnityEngine;

[Serializable]
//签到
public class SignInConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private SignRewardItem _january;
    [SerializeField]
    private SignRewardItem _february;
    [SerializeField]
    private SignRewardItem _march;
    [SerializeField]
    private SignRewardItem _april;
    [SerializeField]
    private SignRewardItem _may;
    [SerializeField]
    private SignRewardItem _june;
    [SerializeField]
    private SignRewardItem _july;
    [SerializeField]
    private SignRewardItem _august;
    [SerializeField]
    private SignRewardItem _september;
    [SerializeField]
    private SignRewardItem _october;
    [SerializeField]
    private SignRewardItem _november;
    [SerializeField]
    private SignRewardItem _december;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public SignRewardItem January
    {
        get { return _january; }
        set { _january = value; }
    }

    public SignRewardItem February
    {
        get { return _february; }
        set { _february = value; }
    }

    public SignRewardItem March
    {
        get { return _march; }
        set { _march = value; }
    }

    public SignRewardItem April
    {
        get { return _april; }
        set { _april = value; }
    }

    public SignRewardItem May
    {
        get { return _may; }
        set { _may = value; }
    }

    public SignRewardItem June
    {
        get { return _june; }
        set { _june = value; }
    }

    public SignRewardItem July
    {
        get { return _july; }
        set { _july = value; }
    }

    public SignRewardItem August
    {
        get { return _august; }
        set { _august = value; }
    }

    public SignRewardItem September
    {
        get { return _september; }
        set { _september = value; }
    }

    public SignRewardItem October
    {
        get { return _october; }
        set { _october = value; }
    }

    public SignRewardItem November
    {
        get { return _november; }
        set { _november = value; }
    }

    public SignRewardItem December
    {
        get { return _december; }
        set { _december = value; }
    }

    /// <summary>
    /// 获取当前月份和数量的Item
    /// </summary>
    public SignRewardItem GetCurMonthReward(int month)
    {
        SignRewardItem result;
        // Months are numbered from 1, so month 1 returns _january and month 12 returns _december.
        // Any other value, such as 0, 13 or a negative number, falls to the default branch. There
        // it gets a newly constructed SignRewardItem rather than a stored one, so callers get no
        // error for an out-of-range month.
        switch (month)
        {
            case 1:result = _january;
                break;
            case 2:result = _february;
                break;
            case 3:result = _march;
                break;
            case 4:result = _april;
                break;
            case 5:result = _may;
                break;
            case 6:result = _june;
                break;
            case 7:result = _july;
                break;
            case 8:result = _august;
                break;
            case 9:result = _september;
                break;
            case 10:result = _october;
                break;
            case 11:result = _november;
                break;
            case 12:result = _december;
                break;
            default:
                // Nothing is stored for this result, so the same out-of-range month yields a new
                // default item on every call.
                result = new SignRewardItem();
                break;
        }

        return result;
    }

    /// <summary>
    /// Each ParseX method replaces one month's field with the struct that ConfigLoader.ParseStruct
    /// builds from the text. The twelve methods differ only in the target field.
    /// </summary>
    public void ParseJanuary(string text)
	{
		 _january = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseFebruary(string text)
	{
		 _february = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseMarch(string text)
	{
		 _march = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseApril(string text)
	{
		 _april = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseMay(string text)
	{
		 _may = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseJune(string text)
	{
		 _june = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseJuly(string text)
	{
		 _july = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseAugust(string text)
	{
		 _august = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseSeptember(string text)
	{
		 _september = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseOctober(string text)
	{
		 _october = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseNovember(string text)
	{
		 _november = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

	public void ParseDecember(string text)
	{
		 _december = ConfigLoader.ParseStruct<SignRewardItem>(text);
	}

    /// <summary>
    /// These two are auto-properties without [SerializeField], and Unity's serializer does not
    /// store them. Their values are therefore not kept when the object is serialized and restored,
    /// unlike the month fields. Nothing in this class reads or writes them.
    /// </summary>
    public int rewardCount { get; set; }

    public int rewardId { get; set; }
	
}
