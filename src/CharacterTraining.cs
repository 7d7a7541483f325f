/*
 * Client-side models for character training. TrainingBuffInfo holds one trainable buff of a
 * character and derives its value from the buff config each time Level changes. CharacterTraining
 * builds one such entry per training buff in the character config and pushes level changes into
 * the global buff manager. TrainingBoxInfo and CharacterTrainingBoxes model a nine-box session:
 * Level boxes are summed and scaled by Multiple boxes, and bombs are counted to decide when the
 * session may finish. ManyTimesCharacterTrainingInfo wraps the result list of a multi-run training
 * and reports each run's growth over the level before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One trainable buff of a character. CurValue is recomputed from SystemBuffConfig.GetTotalValue
/// for the current level, so the level should be changed only through Level.
/// </summary>
public class TrainingBuffInfo
{
	private AttributeType _attributeType;
	private int _buffId;
	private int _level;

	private float _curValue;		// 训练加成的数量
	private float _maxPercent; 

	public TrainingBuffInfo(int buffId, int level, float maxPercent)
	{
		_buffId = buffId;
		_curValue = level;
		_maxPercent = maxPercent;

		// Init replaces _curValue with the config total at _level, which still holds its default 0
		// here. CharacterTraining assigns Level afterwards to apply a real level.
		Init();
	}
	public int BuffId { get { return _buffId; } }
	public AttributeType AttributeType { get { return _attributeType; } }

	public int Level {
		get { return _level; }
		// Every assignment re-reads the buff config, so CurValue always matches the level just
		// set.
		set { _level = value;UpdateCurValue(); }
	}

	public float CurValue{ get { return _curValue; } }
	public float MaxPercent{ get { return _maxPercent; } }
	private void Init()
	{
		SystemBuffConfig config = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(_buffId);

		// 基础的训练点数等级为0
		_curValue = config.GetTotalValue(_level);
		_attributeType = config.GetAttributeType();
	}

	private void UpdateCurValue()
	{
		SystemBuffConfig config = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(_buffId);

		// 基础的训练点数等级为0
		_curValue = config.GetTotalValue(_level);
	}
}

/// <summary>
/// Per-character set of training buffs, built from the character config's TrainingBuff entries.
/// Every entry starts at level 0 and is raised through UpdateTrainingBuff.
/// </summary>
public class CharacterTraining
{
	private int _charId;
	private List<TrainingBuffInfo> _buffInfoList;

	public CharacterTraining(int charId)
	{
		_charId = charId;
		InitTrainingBuff();
	}

	public List<TrainingBuffInfo> BuffInfoList { get { return _buffInfoList; } }
	public int CharId { get { return _charId; } }

	private void InitTrainingBuff()
	{
		_buffInfoList = new List<TrainingBuffInfo>();

		CharacterConfig character = Singleton<ConfigManager>.Instance.Character.GetConfigById(_charId);

		for (int i = 0; i < character.TrainingBuff.Length; i++) {
			TrainingBuff trainingBuff = character.TrainingBuff[i];
			// The level argument is 0, so each buff starts untrained until the server's levels are
			// applied.
			TrainingBuffInfo trainingBuffInfo = new TrainingBuffInfo(trainingBuff.buffId, 0, trainingBuff.maxPercent);
			_buffInfoList.Add(trainingBuffInfo);
		}
	}

	/// <summary>
	/// Changes every entry with this buffId whose level differs. The first move from level 0 to a
	/// positive level adds the buff to the global buff manager for this character; any other change
	/// goes through BuffLevelUp. Example: 0→3 calls AddBuff at level 3, and a later 3→5 calls
	/// BuffLevelUp(buffId, 5). Equal levels and unknown ids change nothing.
	/// </summary>
	public void UpdateTrainingBuff(int buffId, int lv)
	{
		GlobalBuffManager buffMgr = Singleton<GameManager>.Instance.BuffMgr;
		for (int i = 0; i < _buffInfoList.Count; i++) {
			TrainingBuffInfo info = _buffInfoList[i];
			if (info.BuffId == buffId && info.Level != lv) {
				if (info.Level == 0 && lv > 0) {
					buffMgr.AddBuff(buffId, lv, 0, characterId:_charId);
				}
				else {
					buffMgr.BuffLevelUp(buffId, lv);
				}

				// This is assigned after the manager call because the branch above must read the
				// old Level.
				info.Level = lv;
			}
		}
	}
		
	/// <summary>
	/// Linear search that returns the first entry with this buffId, or null when there is none.
	/// </summary>
	public TrainingBuffInfo GetTrainingBuff(int buffId)
	{
		for (int i = 0; i < _buffInfoList.Count; i++) {
			TrainingBuffInfo info = _buffInfoList [i];
			if (info.BuffId == buffId) {
				return info;
			}
		}

		return null;
	}
}

/// <summary>
/// One opened box. EffectValue is filled only for Level boxes, from the buff config's growth at the
/// box value, and is 0 for every other type.
/// </summary>
public class TrainingBoxInfo
{
	private int _index;
	private TrainingBoxType _type;
	private int _value;
	private int _buffId;
	private float _effectValue;	// add value

	public TrainingBoxInfo()
	{

	}

	public TrainingBoxInfo(int buffId, BoxInfo boxInfo)
	{
		_index = boxInfo.Index;
		_type = (TrainingBoxType)boxInfo.Type;
		_value = boxInfo.Val;

		_buffId = buffId;
		if (_type == TrainingBoxType.Level) {
			SystemBuffConfig buff = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(_buffId);
			_effectValue = buff.GetGrowthValue(_value);
		}
		else {
			_effectValue = 0;
		}
	}

	public int Index { get { return _index;} }
	public TrainingBoxType Type { get { return _type;} }
	public int Value { get { return _value;} }
	public int BuffId { get { return _buffId;} }
	public float EffectValue { get { return _effectValue;} }
}


/// <summary>
/// One nine-box training session. Opening a Level box adds to the base effect, opening a Multiple
/// box adds to the multiplier, and opening a Bomb uses up one remaining bomb and makes the session
/// unsafe.
/// </summary>
public class CharacterTrainingBoxes
{
	private int _charId;
	private int _buffId;
	private int _newBuffLevel;
	private AttributeType _attributeType;
	private float _baseEffectValue;
	private int _multipleValue;
	private float _allEffectValue;

	private int _bombNum;
	private int _openBomNum;
	private int _openBoxNum;
	private bool _isOneKeyTrainning;	// 一键训练
	private bool _isSafe;	// 是否是安全选项
	private bool _canFinish;	

	/// <summary>
	/// Slot i holds the box opened at index i, or null while it is unopened, so BoxInfo.Index must
	/// be in 0–8.
	/// </summary>
	private TrainingBoxInfo[] _boxList = new TrainingBoxInfo[9];	// 9 boxinfos

	public CharacterTrainingBoxes(int charId, int buffId, int bombNum, bool isSafe, List<BoxInfo> boxInfos = null)
	{
		_charId = charId;
		_buffId = buffId;
		_bombNum = bombNum;
		SystemBuffConfig buff = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(_buffId);
		_attributeType = buff.GetAttributeType();

		_allEffectValue = 0;
		_baseEffectValue = 0;
		_multipleValue = 0;
		_openBoxNum = 0;
		_openBomNum = 0;

		_isOneKeyTrainning = false;
		_isSafe = isSafe;
		_canFinish = false;

		InitBoxInfos(boxInfos);
	}

	/// <summary>
	/// Rebuilds the counters from boxes already opened, as for a session restored from the server.
	/// Unlike AddBox, this leaves _bombNum and _isSafe as the constructor received them.
	/// </summary>
	private void InitBoxInfos(List<BoxInfo> boxInfos)
	{
		// Init Null
		for (int i = 0; i < _boxList.Length; i++) {
			_boxList [i] = null;
		}
			
		// return not open boxes
		if (boxInfos == null) {
			return;	
		}
			
		TrainingBoxInfo boxInfo = null;
		for (int i = 0; i < boxInfos.Count; i++) {
			BoxInfo box = boxInfos [i];
			boxInfo = new TrainingBoxInfo(_buffId, box);

			if (boxInfo.Type != TrainingBoxType.Bomb) {
				if (boxInfo.Type == TrainingBoxType.Level) {
					_baseEffectValue += boxInfo.EffectValue;	
				}
				else if (boxInfo.Type == TrainingBoxType.Multiple) {
					_multipleValue += boxInfo.Value;
				}
				// Example: Level boxes worth 2 and 3 and Multiple boxes with values 2 and 3 give 5
				// × 5 = 25. With no Multiple box, MultiplyValue is 1 and the total equals the
				// base.
				_allEffectValue = _baseEffectValue * MultiplyValue;
			}
			else {
				_openBomNum++;
			}

			_openBoxNum++;

			_boxList[box.Index] = boxInfo;

			// A session can finish once the unopened slots equal the remaining bombs, or all nine
			// are open. Example: with 2 bombs, after 7 safe boxes 9 − 7 = 2, so CanFinish becomes
			// true.
			if (9 - _openBoxNum == _bombNum || _openBoxNum == 9) {
				_canFinish = true;
			}
		}
	}

	/// <summary>
	/// Adds one newly opened box and updates the counters. Calls after nine boxes are ignored.
	/// </summary>
	public void AddBox(BoxInfo boxInfo)
	{
		if (_openBoxNum == 9) {
			if (Global.DEBUG) {
				Debug.LogWarning(string.Format("Opened box count {0} is MAX_BOX_NUM!", _openBoxNum));
			}
			return;
		}

		TrainingBoxInfo info = new TrainingBoxInfo(_buffId, boxInfo);

		if (info.Type != TrainingBoxType.Bomb) {
			if (info.Type == TrainingBoxType.Level) {
				_baseEffectValue += info.EffectValue;	
			}
			else if (info.Type == TrainingBoxType.Multiple) {
				_multipleValue += info.Value;
			}

			_allEffectValue = _baseEffectValue * MultiplyValue;
		}
		else {
			// A bomb lowers the remaining count and clears IsSafe. SpecialTrainingMgr refuses
			// further opens until IsSafe is set back to true.
			_bombNum--;
			_isSafe = false;
			_openBomNum++;
		}

		_openBoxNum++;
		_boxList [boxInfo.Index] = info;

		if (9 - _openBoxNum == _bombNum || _openBoxNum == 9) {
			_canFinish = true;
		}
	}
		
	public int CharId { get { return _charId; } }
	public int BuffId { get { return _buffId; } }
	public AttributeType AttributeType { get { return _attributeType; } }

	public TrainingBoxInfo[] BoxList { get { return _boxList; } }
	public int BombNum { 
		get { return _bombNum; }
		set { _bombNum = value; }
	}

	public bool IsSafe { 
		get { return _isSafe; }
		set { _isSafe = value; }
	}

	public bool CanFinish { get { return _canFinish;} }
	public bool IsOneKeyTrainning { 
		get { return _isOneKeyTrainning; }
		set { _isOneKeyTrainning = value; }
	}

	public int NewBuffLevel {
		get { return _newBuffLevel; }
		set { _newBuffLevel = value; }
	}

	// 效果值--经过multiply属性转换后的值加在factor上
	// 实际影响属性的factor是在外面计算的
	public float AllEffectValue { get { return _allEffectValue; } }
	public float BaseEffectValue { get { return _baseEffectValue; } }
	/// <summary>
	/// Returns 1 when no Multiple box is open, so a session without multipliers keeps its base
	/// effect unchanged.
	/// </summary>
	public float MultiplyValue{ get { return _multipleValue == 0 ? 1 : _multipleValue; } }

	public int OpenBomNum{ get { return _openBomNum; } }
	public int OpenBoxNum{ get { return _openBoxNum; } }
}


/// <summary>
/// The result of a multi-run training for one character and buff. Each OnceSpecialTrainingInfo
/// holds the level reached after that run.
/// </summary>
public class ManyTimesCharacterTrainingInfo {
	private int _characterId;
	private int _buffId;
	private AttributeType _attributeType;

	private bool _isFinish;
	private List<OnceSpecialTrainingInfo> _trainingList;

	public ManyTimesCharacterTrainingInfo(int characterId, int buffId, List<OnceSpecialTrainingInfo> list) {
		_characterId = characterId;
		_buffId = buffId;
		_trainingList = list;

		SystemBuffConfig buff = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById (buffId);
		_attributeType = buff.GetAttributeType();

		_isFinish = false;
	}

	public int GetBuffLevel() {
		return 0;
	}

	public int CharacterId { get { return _characterId; } }
	public int BuffId { get { return _buffId; } }
	public List<OnceSpecialTrainingInfo> trainingList { get { return _trainingList; } }
	/// <summary>
	/// The list must be non-empty, or the indexer throws.
	/// </summary>
	public OnceSpecialTrainingInfo LastTraining {get { return _trainingList[_trainingList.Count - 1]; } }
	public AttributeType AttributeType { get { return _attributeType; } }
	public bool isFinish { get { return _isFinish; } }

	/// <summary>
	/// Returns the growth of run index over the level before it; indexes past the end give 0. Run 0
	/// is compared with the character's stored buff level. Example: stored level 4 and run levels 6
	/// and 9 give GetGrowthValue(2) and then GetGrowthValue(3).
	/// </summary>
	public float GetGrowthValue(int index) {
		if (index > _trainingList.Count - 1) {
			return 0;
		}

		OnceSpecialTrainingInfo onceTraining = _trainingList [index];

		int lastLevel = 0;
		if (index == 0) {
			CharacterTraining characterTraining = Singleton<GameManager>.Instance.SpecialTrainingMgr.GetCharcterTraining(_characterId);
			TrainingBuffInfo trainingBuff = characterTraining.GetTrainingBuff(onceTraining.BuffId);
			lastLevel = trainingBuff.Level;
		} else {
			lastLevel = _trainingList [index - 1].Level;
		}

		SystemBuffConfig buffCfg = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(onceTraining.BuffId);

		int newLevel = onceTraining.Level - lastLevel;
		return buffCfg.GetGrowthValue(newLevel);
	}

}
