/*
 * Writes one friendship level's attribute bonuses into a fixed set of labels, each formatted with
 * its attribute name text and value, and colours them white when the level is active or half white
 * when it is not.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendAttribute : MonoBehaviour {
    public List<UILabel> attributeLabels;

    void Awake () {
        if(attributeLabels == null || attributeLabels.Count == 0) {
            if(Global.DEBUG) {
                Debug.LogWarning("FriendAttribute bind error");
            }
            return;
        }
    }

    /// <summary>
    /// Reads one entry of typeValues per label, so typeValues must hold at least as many entries as
    /// attributeLabels.
    /// </summary>
    public void UpdateAttribute (AttributeTypeValue[] typeValues,bool isActive) {
        if(typeValues == null) return;

        for(int i = 0; i < attributeLabels.Count; i++) {
            AttributeTypeValue typeValue = typeValues[i];
            int nameId;
            // Critical hurt rates whose value times 1000 rounds to a multiple of 10 use text id
            // 33. For example, 0.15 gives 150 and uses id 33, while 0.155 gives 155 and uses the
            // attribute's usual name id.
            if(typeValue.type == (int)AttributeType.CriticalHurtRate &&
                Mathf.RoundToInt(typeValue.value * 1000) % 10 == 0) {
                nameId = 33;
            } else {
                nameId = CharacterAttributes.GetAttributeNameId((AttributeType)typeValue.type);
            }
            attributeLabels[i].text = string.Format(LanUtil.GetLanStr(nameId), typeValue.value);

            attributeLabels[i].color = SceneSingleton<ColorConfig>.Instance.GetColor(
                                            isActive ? EnumColorTypeConfig.White : EnumColorTypeConfig.HalfWhite);
        }
    }
}
