/*
 * Scene singleton holding a table of colors that UI code reads by index. The constants name fixed
 * indices into colorConfigs, and the helpers offset a quality value into its band.
 */
using UnityEngine;

public class ColorConfig : SceneSingleton<ColorConfig>, ISerializationCallbackReceiver
{
	public const int DEFAULT_COLOR = 0;
	public const int ENOUGH_COLOR = 13;
	public const int NOT_ENOUGH_COLOR = 14;
	public const int MAX_TRAINING_GREEN = 24;
	public const int RECOMMEND_DROP_COLOR = 35;
	public const int STAGE_COLOR_START = 36;
	public const int VIP_ENABLE_COLOR = 56;
	public const int VIP_DISABLE_COLOR = 57;
	public const int COMMON_LOGIN_REWARD_COLOR = 58;
	public const int SPECIAL_LOGIN_REWARD_COLOR = 59;
	public const int SELF_CHAT_BACK_COLOR = 60;
	public const int SYSTEM_CHAT_BACK_COLOR = 61;
	public const int OTHER_CHAT_BACK_COLOR = 23;
	public const int DEAD_HEAD_COLOR = 30;
	public const int SOUL_RESONANCE_RED = 62;
	public const int SOUL_RESONANCE_BLUE = 63;
	public const int SOUL_RESONANCE_GREEN = 64;
	public const int SOUL_RESONANCE_BROWN = 65;
	public const int RANK_OTHER_COLOR = 66;
	public const int RANK_SELF_COLOR = 67;

	public Color[] colorConfigs;

	/// <summary>
	/// Calls the inherited Awake so its setup also runs when the object is deserialized.
	/// </summary>
	public void OnAfterDeserialize()
	{
		Awake();
	}

	public void OnBeforeSerialize() {}

	/// <summary>
	/// Returns black when the table is null or the index is outside it, logging the bad index only
	/// under Global.DEBUG.
	/// </summary>
	public Color GetColor(int colorId)
	{
		if (colorConfigs == null)
		{
			return Color.black;
		}

		if (colorId < 0 || colorId >= colorConfigs.Length)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("Invalid Color id. " + colorId);
			}
			return Color.black;
		}

		return colorConfigs[colorId];
	}

	public Color GetStageColor(int quality)
	{
		// Quality counts up from STAGE_COLOR_START; for example, quality 3 reads index 39.
		return GetColor(STAGE_COLOR_START + quality);
	}

	public Color GetItemColor(int quality)
	{
		// Offsets quality by 7; for example, quality 2 reads index 9.
		return GetColor(quality + 7);
	}

    public Color GetEnabledColor()
    {
        return GetColor(ENOUGH_COLOR);
    }

    public Color GetDisabledColor()
    {
        return GetColor(NOT_ENOUGH_COLOR);
    }
}
