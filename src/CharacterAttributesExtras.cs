/*
 * Sums secondary mana and stamina modifiers from typed attribute entries or from other instances.
 * It handles only types of 13 and above, while CharacterAttributes.Add(AttributeTypeValue) takes
 * types up to 12. Clear resets all seven fields, and each Add sums into them.
 */
using UnityEngine;

public class CharacterAttributesExtras{
	public float mpRecoverSpeed;
	public float mpHurtRecover;
	public float mpHitRecover;
	public float mpCostRatio;
	public float spRecoverSpeedPct;
	public float spDashCostPct;
	public float spDefenceCostPct;
	
	public CharacterAttributesExtras(){
	}
	
	public void Clear(){
		mpRecoverSpeed = 0f;
		mpHurtRecover = 0f;
		mpHitRecover = 0f;
		mpCostRatio = 0f;
		spRecoverSpeedPct = 0f;
		spDashCostPct = 0f;
		spDefenceCostPct = 0f;
	}
	
	/// <summary>
	/// Plain field-wise sum of all seven modifiers, with no scaling.
	/// </summary>
	public void Add(CharacterAttributesExtras right){
		mpRecoverSpeed += right.mpRecoverSpeed;
		mpHurtRecover += right.mpHurtRecover;
		mpHitRecover += right.mpHitRecover;
		mpCostRatio += right.mpCostRatio;
		spRecoverSpeedPct += right.spRecoverSpeedPct;
		spDashCostPct += right.spDashCostPct;
		spDefenceCostPct += right.spDefenceCostPct;
	}

	public void Add(AttributeTypeValueEx attribute, int level){
		if(attribute.type >= 13){//12以内的是AttributeTypeValue类型
			// Enhance is fixed at 1.0, so only level affects the value. A type of 13 or more that
			// matches none of the seven cases is computed and then dropped.
			float value = attribute.GetValue(level, 1.0f);
			switch((AttributeType)attribute.type){
			case AttributeType.MpRecoverSpeed:
				mpRecoverSpeed += value;
				break;
			case AttributeType.MpHurtRecover:
				mpHurtRecover += value;
				break;
			case AttributeType.MpHitRecover:
				mpHitRecover += value;
				break;
			case AttributeType.MpCostPct:
				mpCostRatio += value;
				break;
			case AttributeType.SpRecoverSpeedPct:
				spRecoverSpeedPct += value;
				break;
			case AttributeType.SpDashCostPct:
				spDashCostPct += value;
				break;
			case AttributeType.SpDefenceCostPct:
				spDefenceCostPct += value;
				break;
			}
		}
	}
	
}
