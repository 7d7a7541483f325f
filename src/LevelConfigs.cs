/*
 * Indexes level rows by Id and adds static helpers that decode packed identifiers. A level id
 * divided by 100 gives its scene, and a difficulty id is the level id times ten plus a one-based
 * difficulty digit. IsLastLevel and IsLastLevelOfScene compare a level against the scene table
 * held by the ConfigManager singleton. GetLevelDifficultId maps a difficulty to one of a level
 * row's three values.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

[Serializable]
public class LevelConfigs
{
	private Dictionary<int, LevelConfig> _configs;

	[SerializeField]
	private List<LevelConfig> _configList;

	public void LoadConfig(string path)
	{
		this._configs = ConfigLoader.Load<int, LevelConfig>(path, "Id");
	}

	public LevelConfig GetConfigById(int id)
	{
		LevelConfig result = null;
		this._configs.TryGetValue(id, out result);
		if (Global.DEBUG && result == null)
		{
			Debug.LogWarning("Failed to find LevelConfig config for: " + id);
		}
		return result;
	}

	public LevelConfig FindConfigById(int id)
	{
		LevelConfig result = null;
		this._configs.TryGetValue(id, out result);
		return result;
	}

	public Dictionary<int, LevelConfig> Configs
	{
		get
		{
			return this._configs;
		}
	}

	public void OnAfterDeserialize()
	{
		this._configs = new Dictionary<int, LevelConfig>();
		for (int i = 0; i < this._configList.Count; i++)
		{
			this._configs.Add(this._configList[i].Id, this._configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		this._configList = new List<LevelConfig>();
		this._configList.AddRange(this._configs.Values);
	}

	public static int GetSceneIdByLevelId(int level)
	{
		// Example: level 305 gives scene 3, and level 0 is mapped to scene 1 instead of 0.
		return level == 0 ? 1 : level / 100;
	}

	public static LevelDifficulty GetDifficultByDifficultId(int difficultId)
	{
		// Example: 3052 gives 2 - 1 = 1, while a last digit of 0 gives -1 and falls back to
		// Normal.
		int difficultyIndex = difficultId % 10 - 1;
		if (difficultyIndex < 0)
		{
			return LevelDifficulty.Normal;
		}
		return (LevelDifficulty)difficultyIndex;
	}

	public static int GetLevelIdByDifficultId(int difficultId)
	{
		// Example: 3052 / 10 = 305.
		return difficultId / 10;
	}

	public static bool IsLastLevel(int level)
	{
		SceneConfigs scene = Singleton<ConfigManager>.Instance.Scene;
		int sceneIdByLevelId = GetSceneIdByLevelId(level);
		SceneConfig configById = scene.GetConfigById(sceneIdByLevelId);
		// True only when the level is the last of its scene and its scene is also the last scene.
		if (configById.GetLastLevel().Id == level && sceneIdByLevelId == scene.GetLastScene().SceneId)
		{
			return true;
		}
		return false;
	}

	public static bool IsLastLevelOfScene(int level)
	{
		SceneConfigs scene = Singleton<ConfigManager>.Instance.Scene;
		int sceneIdByLevelId = GetSceneIdByLevelId(level);
		if (scene.GetConfigById(sceneIdByLevelId).GetLastLevel().Id == level)
		{
			return true;
		}
		return false;
	}

	public int GetLevelDifficultId(int levelId, LevelDifficulty difficultyType)
	{
		LevelConfig configById = GetConfigById(levelId);
		if (configById == null)
		{
			// An unknown level yields 0 rather than a difficulty id.
			return 0;
		}
		int result = configById.Normal;
		switch (difficultyType)
		{
		case LevelDifficulty.Normal:
			result = configById.Normal;
			break;
		case LevelDifficulty.Elite:
			result = configById.Hard;
			break;
		case LevelDifficulty.Bleach:
			result = configById.Death;
			break;
		}
		return result;
	}
}
