/*
 * Stores one level's settings as serialized fields behind plain get/set properties, with two
 * parsers that turn ';'-separated text from a config table into the star-condition and
 * guide-position arrays.
 */
using UnityEngine;

[System.Serializable]
public class LevelSetting
{
	//编号
	[SerializeField]
	int			_configId;

	//扫荡胜需要的道具id
	[SerializeField]
	int			_sweepNeedItem;

	//解锁扫荡的关卡
	[SerializeField]
	int			_unlockSweepLevel;

	//扫荡消耗的体力值
	[SerializeField]
	int			_sweepNeedSoul;

	//星级评价条件,顺序保存 配置中 通过  读表时 切割
	[SerializeField]
	int[]		_starString;

	//指引位置 顺序保存 配置中 通过 读表时 切割
	[SerializeField]
	int[]       _guideLevel;

	public int ConfigId
	{
		get{
			return _configId;
		}

		set{
			_configId = value;
		}
	}

	public int SweepNeedItem
	{
		get{
			return _sweepNeedItem;
		}

		set{
			_sweepNeedItem = value;
		}
	}

	public int UnlockSweepLevel
	{
		get{
			return _unlockSweepLevel;
		}

		set{
			_unlockSweepLevel = value;
		}
	}

	public int SweepNeedSoul
	{
		get{
			return _sweepNeedSoul;
		}

		set{
			_sweepNeedSoul = value;
		}
	}

	/// <summary>
	/// Returns the stored array itself, so changing its elements changes this setting.
	/// </summary>
	public int[] StarString
	{
		get{
			return _starString;
		}
		set{
			_starString = value;
		}
	}

	public int[] GuideLevel
	{
		get{
			return _guideLevel;
		}
		set{
			_guideLevel = value;
		}
	}

	/// <summary>
	/// Replaces the whole array with ConfigLoader.Split's result; nothing is appended to earlier
	/// values.
	/// </summary>
	public void ParseStarString(string text)
	{
		_starString = ConfigLoader.Split(text, ';');
	}

	public void ParseGuideLevel(string text)
	{
		_guideLevel = ConfigLoader.Split(text, ';');
	}
}
