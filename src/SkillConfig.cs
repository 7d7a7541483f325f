/*
 * Holds one skill row keyed by SkillId, with numeric fields, two floats and two struct arrays. The
 * float fields are stored in text as integers and scaled during parsing. The array fields are
 * built by ConfigLoader.ParseArrayOfStruct from the raw cell text.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillConfig
{
    [SerializeField]
    private int _skillId;
    [SerializeField]
    private int _name;
    [SerializeField]
    private int _desc;
    [SerializeField]
    private int _slot;
    [SerializeField]
    private float _powerFactor;
    [SerializeField]
    private int _cost;
    [SerializeField]
    private float _cd;
    [SerializeField]
    private int _canPreview;
    [SerializeField]
    private SkillSign[] _skillSign;
    [SerializeField]
    private PassiveSkillConfig[] _passiveSkill;
    [SerializeField]
    private int _additionalTenacity;
    [SerializeField]
    private int _skillFightAbilityFactor;

    public int SkillId
    {
        get { return _skillId; }
        set { _skillId = value; }
    }

    public int Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int Desc
    {
        get { return _desc; }
        set { _desc = value; }
    }

    public int Slot
    {
        get { return _slot; }
        set { _slot = value; }
    }

    public float PowerFactor
    {
        get { return _powerFactor; }
        set { _powerFactor = value; }
    }

    public int Cost
    {
        get { return _cost; }
        set { _cost = value; }
    }

    public float Cd
    {
        get { return _cd; }
        set { _cd = value; }
    }

    public int CanPreview
    {
        get { return _canPreview; }
        set { _canPreview = value; }
    }

    public SkillSign[] SkillSign
    {
        get { return _skillSign; }
        set { _skillSign = value; }
    }

    public PassiveSkillConfig[] PassiveSkill
    {
        get { return _passiveSkill; }
        set { _passiveSkill = value; }
    }

    public int AdditionalTenacity
    {
        get { return _additionalTenacity; }
        set { _additionalTenacity = value; }
    }

    public int SkillFightAbilityFactor
    {
        get { return _skillFightAbilityFactor; }
        set { _skillFightAbilityFactor = value; }
    }

    /// <summary>
    /// Parses the cell as an integer and multiplies it by Global.INT_TO_FLOAT_FACTOR. The table
    /// holds an integer, and the property exposes the scaled float.
    /// </summary>
    public void ParsePowerFactor(string text)
	{
		int num = ConfigLoader.ParseInt(text);
		_powerFactor = num*Global.INT_TO_FLOAT_FACTOR;
	}


	/// <summary>
	/// Scales the integer by 0.001, so a cell of 1500 gives a Cd of 1.5f and 250 gives 0.25f.
	/// </summary>
	public void ParseCd(string text)
	{
		int num = ConfigLoader.ParseInt(text);
		_cd = num*0.001f;
	}

    /// <summary>
    /// Each call replaces the whole array with the structs parsed from the text.
    /// </summary>
    public void ParsePassiveSkill(string text)
    {
        _passiveSkill = ConfigLoader.ParseArrayOfStruct<PassiveSkillConfig>(text);
    }

    public void ParseSkillSign(string text)
    {
        _skillSign = ConfigLoader.ParseArrayOfStruct<SkillSign>(text);
    }
}
