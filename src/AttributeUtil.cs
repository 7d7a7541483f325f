/*
 * Tells whether an AttributeType value is a percentage: the eight listed flat stats return false
 * and every other value returns true.
 */
using UnityEngine;
public class AttributeUtil
{
	public AttributeUtil ()
	{
	}

    public static bool IsPercent(AttributeType type)
    {
        switch (type)
        {
            case AttributeType.Atk:
            case AttributeType.Def:
            case AttributeType.Hp:
            case AttributeType.Mp:
            case AttributeType.Sp:
            case AttributeType.MpRecoverSpeed:
            case AttributeType.MpHurtRecover:
            case AttributeType.MpHitRecover:
                return false;
            // Enum members not listed above land here, so they count as percentages.
            default:
                return true;
        }
    }
}
