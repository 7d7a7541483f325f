/*
 * Indexes difficulty rows by Id and converts between packed difficulty ids and
 * level-plus-difficulty pairs. GetLevelDifficutyConfig builds the id levelId * 10 + difficulty + 1
 * and looks it up. GetLevelId, GetLevelDifficulty and GetLevelDifficultyInfo split an id back into
 * its parts, and GetLevelDifficultyStr picks a localized label.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

[Serializable]
public class LevelDifficultyConfigs
{
	private Dictionary<int, LevelDifficultyConfig> _configs;

	[SerializeField]
	private List<LevelDifficultyConfig> _configList;

	public void LoadConfig(string path)
	{
		this._configs = ConfigLoader.Load<int, LevelDifficultyConfig>(path, "Id");
	}

	public LevelDifficultyConfig GetConfigById(int id)
	{
		LevelDifficultyConfig result = null;
		this._configs.TryGetValue(id, out result);
		if (Global.DEBUG && result == null)
		{
			Debug.LogWarning("Failed to find LevelDifficultyConfig config for: " + id);
		}
		return result;
	}

	public LevelDifficultyConfig FindConfigById(int id)
	{
		LevelDifficultyConfig result = null;
		this._configs.TryGetValue(id, out result);
		return result;
	}

	public Dictionary<int, LevelDifficultyConfig> Configs
	{
		get
		{
			return this._configs;
		}
	}

	public void OnAfterDeserialize()
	{
		this._configs = new Dictionary<int, LevelDifficultyConfig>();
		for (int i = 0; i < this._configList.Count; i++)
		{
			this._configs.Add(this._configList[i].Id, this._configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		this._configList = new List<LevelDifficultyConfig>();
		this._configList.AddRange(this._configs.Values);
	}

	public LevelDifficultyConfig GetLevelDifficutyConfig(int levelId, int difficulty)
	{
		// Example: level 305 with difficulty 1 gives 305 * 10 + (1 + 1) = 3052. A miss logs in
		// debug builds and returns null.
		int id = levelId * 10 + (difficulty + 1);
		return GetConfigById(id);
	}

	public static LevelDifficulty GetLevelDifficulty(int levelDifficultyId)
	{
		LevelDifficulty maxDifficulty = LevelDifficulty.Bleach;
		LevelDifficulty minDifficulty = LevelDifficulty.Normal;
		// Example: 3052 gives 1. A last digit of 0, or one that lands above Bleach, is logged in
		// debug builds and replaced by Normal.
		LevelDifficulty difficulty = (LevelDifficulty)(levelDifficultyId % 10 - 1);
		if (difficulty < minDifficulty || difficulty > maxDifficulty)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning(string.Format("invalid levelDifficultyId:{0}", levelDifficultyId));
			}
			difficulty = LevelDifficulty.Normal;
		}
		return difficulty;
	}

	public static int GetLevelId(int levelDifficultyId)
	{
		return levelDifficultyId / 10;
	}

	public static LevelDifficultyInfo GetLevelDifficultyInfo(int levelDifficultyId)
	{
		LevelDifficultyInfo levelDifficultyInfo = new LevelDifficultyInfo();
		// The level part is the id divided by ten, so 3052 gives 305.
		levelDifficultyInfo.levelId = GetLevelId(levelDifficultyId);
		levelDifficultyInfo.difficulty = GetLevelDifficulty(levelDifficultyId);
		return levelDifficultyInfo;
	}

	public static string GetLevelDifficultyStr(LevelDifficulty difficulty)
	{
		// Normal gets one string id, and every other difficulty shares the other.
		if (difficulty == LevelDifficulty.Normal)
		{
			return LanUtil.GetLanStr(3806);
		}
		return LanUtil.GetLanStr(3807);
	}
}
