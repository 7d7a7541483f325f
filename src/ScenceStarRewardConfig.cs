/*
 * Serializable row that ties a SceneId and StarNum to two RewardItem arrays, one for normal and
 * one for hard. Each array is filled from config text by its Parse method through
 * ConfigLoader.ParseArrayOfStruct. ScenceStarRewardConfigs keys rows by ConfigId and selects them
 * by SceneId, so several rows may share a SceneId, but ConfigId must stay unique.
 */
using System;

[Serializable]
public class ScenceStarRewardConfig
{
	[UnityEngine.SerializeField]
	private int _configId;
	
	[UnityEngine.SerializeField]
	private int _sceneId;
	
	[UnityEngine.SerializeField]
	private int _starNum;
	
	[UnityEngine.SerializeField]
	private RewardItem[] _normalRewardItems;
	
	[UnityEngine.SerializeField]
	private RewardItem[] _hardRewardItems;

	public int ConfigId {
		get {
			return _configId;
		}
		set {
			_configId = value;
		}
	}
	
	public int SceneId {
		get {
			return _sceneId;
		}
		set {
			_sceneId = value;
		}
	}
	
	public int StarNum {
		get {
			return _starNum;
		}
		set {
			_starNum = value;
		}
	}
	
	public RewardItem[] NormalRewardItems {
		get {
			return _normalRewardItems;
		}
		set {
			_normalRewardItems = value;
		}
	}
	
	public RewardItem[] HardRewardItems {
		get {
			return _hardRewardItems;
		}
		set {
			_hardRewardItems = value;
		}
	}
	
	public void ParseNormalRewardItems (string text)
	{
		_normalRewardItems = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}

	public void ParseHardRewardItems (string text)
	{
		_hardRewardItems = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
	}
}
