/*
 * Fills one attribute row of the equipment upgrade panel. It shows the base value scaled by the
 * equipment's growth ratio at its current level and, below max level, the gain at the next level;
 * a non-positive base value hides the row.
 */
using UnityEngine;

/// <summary>
/// 升级属性
/// </summary>
public class EquipUpgradeAttribute : MonoBehaviour {

    public UILabel labAttr;

    void Awake() {
        if (labAttr == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("EquipUpgradeAttribute bind error");
            }
            return;
        }
    }

    public void UpdateAttribute(EquipmentRankupConfig config, AttributeTypeValue typeValue,Equipment equipment,bool isMaxLevel) {
        //表示有属性统计
        if (typeValue.value>0) {

            // Example: base 10 with ratios 1.5 at the current level and 1.62 at the next gives 15
            // now and 16.2 next.
            float curAttributeValue = typeValue.value * Equipment.GetGrowthRatio(equipment.Level, equipment.Stage, equipment.GrowthLevel);
            if(!isMaxLevel){
                float nextAttributeValue = typeValue.value * Equipment.GetGrowthRatio(equipment.Level + 1, equipment.Stage, equipment.GrowthLevel);
				bool isPercentAttr = AttributeUtil.IsPercent((AttributeType)typeValue.type);
                // Flat attributes are rounded up, so that example shows 15 and a gain of ceil(1.2)
                // = 2; percent attributes pass the raw floats and leave formatting to the text.
                if(!isPercentAttr) {
                    int changeValue = Mathf.CeilToInt(nextAttributeValue - curAttributeValue);
                    // When rounding leaves no gain, the text without an increase (name id 3) is
                    // used instead of the one with it (name id 2).
                    if(changeValue > 0) {
                        labAttr.text = string.Format(LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId2((AttributeType)typeValue.type)),
                                                                       Mathf.CeilToInt(curAttributeValue), changeValue);
                    } else {
                        labAttr.text = string.Format(LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId3((AttributeType)typeValue.type)),
                                                                       Mathf.CeilToInt(curAttributeValue));
                    }
                } else {
                    float changeValue = nextAttributeValue - curAttributeValue;
                    if(changeValue > 0) {
                        labAttr.text = string.Format(LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId2((AttributeType)typeValue.type)),
                                                                       curAttributeValue,changeValue );
                    } else {
                        labAttr.text = string.Format(LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId3((AttributeType)typeValue.type)),
                                                                       curAttributeValue);
                    }
                }
                
            } else {
                // At max level only the current value is shown, rounded up for flat attributes.
                if(!AttributeUtil.IsPercent((AttributeType)typeValue.type)) {
                    labAttr.text = string.Format(LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId3((AttributeType)typeValue.type)),
                                                       Mathf.CeilToInt(curAttributeValue));
                } else {
                    labAttr.text = string.Format(LanUtil.GetLanStr(CharacterAttributes.GetAttributeNameId3((AttributeType)typeValue.type)),
                                                       curAttributeValue);
                }
            }
        } else {
            labAttr.gameObject.SetActive(false);
        }

    }
}
