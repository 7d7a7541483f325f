/*
 * Serializable scene row whose Level array holds level ids parsed from ';'-separated text, plus
 * two RewardItem arrays. GetLevelList copies Level into a cached list sorted ascending.
 * GetFirstLevel and GetLastLevel resolve its first and last ids through
 * ConfigManager.Instance.Level. For example, Level {30, 10, 20} becomes {10, 20, 30}, so the first
 * level is config 10 and the last is config 30.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SceneConfig
{
	[SerializeField]
	private int _sceneId;

	[SerializeField]
	private int _sceneName;

	[SerializeField]
	private int[] _level;

	[SerializeField]
	private int _bgResourcesId;

	[SerializeField]
	private int _chapterNum;

	[SerializeField]
	private RewardItem[] _normalRewardItems;

	[SerializeField]
	private RewardItem[] _hardRewardItems;

	/// <summary>
	/// Lazy cache of sorted level ids. It has no [SerializeField], so only _level is persisted.
	/// </summary>
	List<int> _levelList = new List<int> ();

	public int SceneId {
		get {
			return _sceneId;
		}
		set {
			_sceneId = value;
		}
	}

	public int SceneName {
		get {
			return _sceneName;
		}
		set {
			_sceneName = value;
		}
	}
	
	public int[] Level {
		get {
			return _level;
		}
		set {
			_level = value;
		}
	}
	
	public int BgResourcesId {
		get {
			return _bgResourcesId;
		}
		set {
			_bgResourcesId = value;
		}
	}
	
	public int ChapterNum {
		get {
			return _chapterNum;
		}
		set {
			_chapterNum = value;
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

#region LogicMethod
	public LevelConfig GetFirstLevel ()
	{
		List<int> levels = GetLevelList ();
		if (levels.Count == 0) {
			return null;
		}

		return ConfigManager.Instance.Level.GetConfigById(levels [0]);
	}

	public LevelConfig GetLastLevel ()
	{
		List<int> levels = GetLevelList ();
		if (levels.Count == 0) {
			return null;
		}
		
		return ConfigManager.Instance.Level.GetConfigById(levels [levels.Count - 1]);
	}

	public List<int> GetLevelList ()
	{
		// Once filled, the cache is returned as is, so later changes to Level through the setter
		// or ParseLevel are not seen. If Level is empty the cache stays empty and this step
		// repeats on every call. A null Level makes AddRange throw ArgumentNullException.
		if (_levelList.Count != 0) {
			return _levelList;
		}

		_levelList.AddRange (_level);
		_levelList.Sort (SortLevelConfig);
		return _levelList;
	}

	static int SortLevelConfig (int left, int right)
	{
		return left < right ? -1 : 1;
	}
#endregion

	public void ParseLevel (string text)
	{
		_level = ConfigLoader.Split(text, ';');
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
