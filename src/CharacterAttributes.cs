/*
 * Holds a character's six flat stats and their six percentage bonuses. It sums contributions from
 * other attribute sets and from typed attribute entries, then folds the percentages into the flat
 * values. Add every source before Apply, because Apply multiplies by the percentages summed so far
 * and then zeroes them. The static GetAttributeTypeValues overloads work the other way, packing
 * non-zero stats into a shared type/value buffer. ToString and the GetAttributeNameId helpers
 * serve display, turning an AttributeType into an id in a range that starts at 100, 200 or 250.
 */
using UnityEngine;

[System.Serializable] public class CharacterAttributes{

	/// <summary>
	/// Flat values; sta is the field that AttributeType.Sp maps to in the Add overloads and in
	/// GetAttributeTypeValues.
	/// </summary>
	public float atk;
	public float def;
	public float crit;
	public float hp;
	public float mp;
	public float sta;

	/// <summary>
	/// Percentage bonuses stored as fractions that Apply adds to 1, so 0.2 means +20%; they stay
	/// apart from the flat values until Apply folds them in.
	/// </summary>
	public float atkPct;
	public float defPct;
	public float critPct;
	public float hpPct;
	public float mpPct;
	public float staPct;
	
	public CharacterAttributes(){
	}
	
	public override string ToString(){
		// Reuses the shared Global.defaultStringBuilder, so the Clear below wipes whatever else it
		// held; the text is copied out by ToString before returning, so the result survives later
		// reuse of the builder.
		System.Text.StringBuilder text = Global.defaultStringBuilder;
		text.Clear();
		text.Append("生命:"+hp).Append(" 灵力:"+mp).Append(" 耐力:"+sta)
			.Append(" 攻击:"+atk).Append(" 防御:"+def).Append(" 暴击:"+crit)
			.Append(" 生命提升:"+hpPct).Append(" 灵力提升:"+mpPct).Append(" 耐力提升:"+staPct)
			.Append(" 攻击提升:"+atkPct).Append(" 防御提升:"+defPct).Append(" 暴击提升:"+critPct);
		return text.ToString();
	}
	
	/// <summary>
	/// An AttributeType whose underlying value is 1 yields 1 + 100 - 1 = 100.
	/// </summary>
	public static int GetAttributeNameId(AttributeType type){
		//词条id, 需与词条表匹配.
		return (int)type + 100 - 1;
	}
	
	/// <summary>
	/// Same mapping with its range starting at 200, so underlying value 3 yields 3 + 200 - 1 = 202.
	/// </summary>
	public static int GetAttributeNameId2(AttributeType type){
		// 装备品阶, 需与词条表匹配.
		return (int)type + 200 - 1;
	}
	
	/// <summary>
	/// Range starts at 250; underlying value 1 yields 250.
	/// </summary>
	public static int GetAttributeNameId3(AttributeType type){
		// 灵兽信件词条, 需与词条表匹配.
		return (int)type + 250 - 1;
	}
	
	/// <summary>
	/// Copies all twelve fields from right; a null right throws NullReferenceException on the first
	/// read, before any field changes.
	/// </summary>
	public void Set(CharacterAttributes right){
		atk = right.atk;
		def = right.def;
		crit = right.crit;
		hp = right.hp;
		mp = right.mp;
		sta = right.sta;
		atkPct = right.atkPct;
		defPct = right.defPct;
		critPct = right.critPct;
		hpPct = right.hpPct;
		mpPct = right.mpPct;
		staPct = right.staPct;
	}
	
	public void Clear(){
		atk = 0f;
		def = 0f;
		crit = 0f;
		hp = 0f;
		mp = 0f;
		sta = 0f;
		atkPct = 0f;
		defPct = 0f;
		critPct = 0f;
		hpPct = 0f;
		mpPct = 0f;
		staPct = 0f;
	}
	
	/// <summary>
	/// CharacterAttributesMin supplies only flat values here, so the six percentage fields keep
	/// their current values.
	/// </summary>
	public void Add(CharacterAttributesMin right){
		atk += right.atk;
		def += right.def;
		crit += right.crit;
		hp += right.hp;
		mp += right.mp;
		sta += right.sta;
	}
	
	/// <summary>
	/// Field-by-field sum of all twelve values, so percentages from several sources add linearly
	/// (0.1 + 0.2 = 0.3) instead of multiplying.
	/// </summary>
	public void Add(CharacterAttributes right){
		atk += right.atk;
		def += right.def;
		crit += right.crit;
		hp += right.hp;
		mp += right.mp;
		sta += right.sta;
		atkPct += right.atkPct;
		defPct += right.defPct;
		critPct += right.critPct;
		hpPct += right.hpPct;
		mpPct += right.mpPct;
		staPct += right.staPct;
	}

	public void Add(AttributeTypeValue attribute){
		// Only type values up to 12 are stat entries for this class. Higher values are ignored
		// without error, and so is any value up to 12 that matches no case.
		if(attribute.type <= 12){
			switch((AttributeType)attribute.type){
			case AttributeType.Atk:
				atk += attribute.value;
				break;
			case AttributeType.AtkPct:
				atkPct += attribute.value;
				break;
			case AttributeType.Def:
				def += attribute.value;
				break;
			case AttributeType.DefPct:
				defPct += attribute.value;
				break;
			case AttributeType.Crit:
				crit += attribute.value;
				break;
			case AttributeType.CritPct:
				critPct += attribute.value;
				break;
			case AttributeType.Hp:
				hp += attribute.value;
				break;
			case AttributeType.HpPct:
				hpPct += attribute.value;
				break;
			case AttributeType.Mp:
				mp += attribute.value;
				break;
			case AttributeType.MpPct:
				mpPct += attribute.value;
				break;
			case AttributeType.Sp:
				sta += attribute.value;
				break;
			case AttributeType.SpPct:
				staPct += attribute.value;
				break;
			}
		}
	}

	/// <summary>
	/// There is no range check here, unlike the AttributeTypeValue overload. The value is computed
	/// from level and enhance first, and for a type matching none of the twelve cases it is
	/// computed and then discarded.
	/// </summary>
	public void Add(AttributeTypeValueEx attribute, int level, float enhance){
		float value = attribute.GetValue(level, enhance);
		switch((AttributeType)attribute.type){
		case AttributeType.Atk:
			atk += value;
			break;
		case AttributeType.AtkPct:
			atkPct += value;
			break;
		case AttributeType.Def:
			def += value;
			break;
		case AttributeType.DefPct:
			defPct += value;
			break;
		case AttributeType.Crit:
			crit += value;
			break;
		case AttributeType.CritPct:
			critPct += value;
			break;
		case AttributeType.Hp:
			hp += value;
			break;
		case AttributeType.HpPct:
			hpPct += value;
			break;
		case AttributeType.Mp:
			mp += value;
			break;
		case AttributeType.MpPct:
			mpPct += value;
			break;
		case AttributeType.Sp:
			sta += value;
			break;
		case AttributeType.SpPct:
			staPct += value;
			break;
		}
	}
	
	public void Apply(){
		// Example: hp 100 with hpPct 0.2 becomes 100 * 1.2 = 120; a flat value of 0 stays 0
		// whatever its percentage.
		hp = hp * (1f + hpPct);
        crit = crit * (1f + critPct);
        atk = atk * (1f + atkPct);
		mp = mp * (1f + mpPct);
        def = def * (1f + defPct);
		sta = sta * (1f + staPct);
		// Zeroing the percentages makes a repeated Apply leave the stats unchanged instead of
		// compounding. It also means percentages added after Apply only take effect at the next
		// Apply.
		hpPct = 0f;
		critPct = 0f;
		atkPct = 0f;
		mpPct = 0f;
		defPct = 0f;
		staPct = 0f;
	}

	/// <summary>
	/// Shared output buffer returned by both GetAttributeTypeValues overloads. Each call overwrites
	/// it, so read or copy the entries before calling again. At most 12 of the 33 slots are ever
	/// filled.
	/// </summary>
	static AttributeTypeValue[] _attributesTypeValues = new AttributeTypeValue[33];
	/// <summary>
	/// Writes each non-zero flat stat in the fixed order atk, def, crit, hp, mp, sta and returns
	/// how many it wrote; atk 5 and hp 30 give count 2, with Atk then Hp.
	/// </summary>
	public static int GetAttributeTypeValues(CharacterAttributesMin attributes, out AttributeTypeValue[] typeValues){
		int count = 0;
		if(attributes.atk != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Atk;
			_attributesTypeValues[count].value = attributes.atk;
			++count;
		}
		if(attributes.def != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Def;
			_attributesTypeValues[count].value = attributes.def;
			++count;
		}
		if(attributes.crit != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Crit;
			_attributesTypeValues[count].value = attributes.crit;
			++count;
		}
		if(attributes.hp != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Hp;
			_attributesTypeValues[count].value = attributes.hp;
			++count;
		}
		if(attributes.mp != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Mp;
			_attributesTypeValues[count].value = attributes.mp;
			++count;
		}
		if(attributes.sta != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Sp;
			_attributesTypeValues[count].value = attributes.sta;
			++count;
		}
		// Sets every slot past count to type 0 and value 0, so entries left by an earlier, longer
		// call cannot be read beyond the returned count.
		for(int i = count ; i < _attributesTypeValues.Length ; ++i){
			_attributesTypeValues[i].type = 0;
			_attributesTypeValues[i].value = 0.0f;
		}
		typeValues = _attributesTypeValues;
		return count;
	}
	
	/// <summary>
	/// Works like the CharacterAttributesMin overload, then appends the non-zero percentages after
	/// all flat stats; atk 5 and hpPct 0.1 give [Atk 5, HpPct 0.1] and count 2.
	/// </summary>
	public static int GetAttributeTypeValues(CharacterAttributes attributes, out AttributeTypeValue[] typeValues){
		int count = 0;
		if(attributes.atk != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Atk;
			_attributesTypeValues[count].value = attributes.atk;
			++count;
		}
		if(attributes.def != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Def;
			_attributesTypeValues[count].value = attributes.def;
			++count;
		}
		if(attributes.crit != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Crit;
			_attributesTypeValues[count].value = attributes.crit;
			++count;
		}
		if(attributes.hp != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Hp;
			_attributesTypeValues[count].value = attributes.hp;
			++count;
		}
		if(attributes.mp != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Mp;
			_attributesTypeValues[count].value = attributes.mp;
			++count;
		}
		if(attributes.sta != 0){
			_attributesTypeValues[count].type = (int)AttributeType.Sp;
			_attributesTypeValues[count].value = attributes.sta;
			++count;
		}
		if(attributes.atkPct != 0){
			_attributesTypeValues[count].type = (int)AttributeType.AtkPct;
			_attributesTypeValues[count].value = attributes.atkPct;
			++count;
		}
		if(attributes.defPct != 0){
			_attributesTypeValues[count].type = (int)AttributeType.DefPct;
			_attributesTypeValues[count].value = attributes.defPct;
			++count;
		}
		if(attributes.critPct != 0){
			_attributesTypeValues[count].type = (int)AttributeType.CritPct;
			_attributesTypeValues[count].value = attributes.critPct;
			++count;
		}
		if(attributes.hpPct != 0){
			_attributesTypeValues[count].type = (int)AttributeType.HpPct;
			_attributesTypeValues[count].value = attributes.hpPct;
			++count;
		}
		if(attributes.mpPct != 0){
			_attributesTypeValues[count].type = (int)AttributeType.MpPct;
			_attributesTypeValues[count].value = attributes.mpPct;
			++count;
		}
		if(attributes.staPct != 0){
			_attributesTypeValues[count].type = (int)AttributeType.SpPct;
			_attributesTypeValues[count].value = attributes.staPct;
			++count;
		}
		for(int i = count ; i < _attributesTypeValues.Length ; ++i){
			_attributesTypeValues[i].type = 0;
			_attributesTypeValues[i].value = 0.0f;
		}
		typeValues = _attributesTypeValues;
		return count;
	}
}
