/*
 * Sets a label to a "new system" message for a given SystemType. The message is built from one
 * shared format string (2424) with a separate name string for each system. Types without a case
 * yield null, and SetText then leaves the label unchanged.
 */
using UnityEngine;

public class NewSystem : MonoBehaviour {

	public UILabel newSystem;

	public void SetText(SystemType type)
	{
		string str = GetNewSystemName(type);
		if (str != null )
			newSystem.text = str;
	}

	/// <summary>
	/// Each case puts a different localized name into the same format string; a SystemType with no
	/// case falls through and returns null.
	/// </summary>
	private static string GetNewSystemName(SystemType type)
	{
		string newUnlockSstemName = null;
		switch (type)
		{
			case SystemType.Soultrial:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2425));
				break;
			case SystemType.Destiny:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2430));
				break;
			case SystemType.Arena:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2426));
				break;
			case SystemType.Butterfly:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2428));
				break;
			case SystemType.Million:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2427));
				break;
			case SystemType.HotSpring:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2433));
				break;
			case SystemType.Cook:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2429));
				break;
			case SystemType.Discovery:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2432));
				break;
			case SystemType.DailyTask:
				newUnlockSstemName = string.Format(LanUtil.GetLanStr(2424), LanUtil.GetLanStr(2431));
				break;
		}
		return newUnlockSstemName;
	}

	
}
