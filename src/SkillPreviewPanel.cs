/*
 * Skill preview dialog that plays a character's skills one at a time in a preview scene and shows
 * each skill's name, description, cooldown, cost and sign tags. Opening with a
 * CharacterPreviewInfo preloads the character, fills in the first skill and starts a 0.2-second
 * unscaled timer. Tick plays the skill once the preview is prepared, and each SkillFinishedEvent
 * re-arms playback after the configured loop delay. ShowNextSkill steps through the skill list and
 * closes the panel after the last one. Closing cancels the timer and closes both the loading panel
 * and the preview.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SkillPreviewPanel : MonoBehaviour
{
	public UILabel skillNameAndLv;
	public UILabel skillDesc;
	public UILabel skillCD;
	public UILabel skillMP;
	public UIGrid signGrid;
	public SkillPreviewSignItem templateSignItem;

	private int _curSkillIndex = 0;
	private int _skillId;
	private float _loopPlaybackDelay = 0f;
	/// <summary>
	/// This is set when a skill should play or replay and cleared by PlaySkill once playback
	/// starts, so each finish triggers exactly one replay.
	/// </summary>
	private bool _waitForPlaySkill = false;
	/// <summary>
	/// It is reset to 0 by SetSkillInfo, so a newly selected skill passes the delay check as soon
	/// as the preview is ready.
	/// </summary>
	private float _lastFinishedTime = 0f;
	/// <summary>
	/// Reused pool of sign items whose index 0 is the template itself, so the template is shown and
	/// filled like any clone.
	/// </summary>
	private System.Collections.Generic.List<SkillPreviewSignItem> _signList;
	private CharacterPreviewInfo _curPreviewInfo;

	private TimerEvent _tickTimer;
	private OpenClosePanel _openClosePanel;
	#region MonoBehaviour logic

	private void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;	
		_openClosePanel.OnCloseStartEvent += OnPanelStartClose;
		if (skillNameAndLv == null || skillDesc == null || skillCD == null ||
			skillMP == null || signGrid == null || templateSignItem == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("SkillPreviewPanel bind error");
			}
			return;
		}
		_signList = new System.Collections.Generic.List<SkillPreviewSignItem>();
		_signList.Add(templateSignItem);
		templateSignItem.gameObject.SetActive(false);
	}

	private void Start()
	{
		SceneSingleton<CharacterPreviewManager>.Instance.SkillFinishedEvent += OnSkillFinished;
	}

	private void OnDestroy()
	{
		CharacterPreviewManager preview = SceneSingleton<CharacterPreviewManager>.Instance;
		if (preview != null)
		{
			preview.SkillFinishedEvent -= OnSkillFinished;
		}

		if (_tickTimer != null)
		{
			_tickTimer.Cancel();
			_tickTimer = null;
		}
	}

	private void Tick()
	{
		// Example: with a delay of 1.5 and a finish at 10.0, and ticks every 0.2 seconds, playback
		// starts on the first tick after 11.5.
		if (this._waitForPlaySkill && (Time.unscaledTime - this._lastFinishedTime) > this._loopPlaybackDelay)
		{
			this.PlaySkill();
		}
	}
	#endregion MonoBehaviour logic

	private void OnPanelStartOpen(object param)
	{
		if (param == null)
		{
			return;
		}
		_curPreviewInfo = (CharacterPreviewInfo)param;

		this._curSkillIndex = 0;
		SoulPressMgr spMgr = Singleton<GameManager>.Instance.SoulPressMgr;
        // The soul press stage counts only when that system is unlocked and not lapsed; otherwise
        // stage level 0 is used.
        int stageLevel = (spMgr.IsSystemUnlock && !spMgr.IsLoseEfficacy) ? spMgr.CurStage : 0;
		CharacterPreviewManager.PreviewType type = CharacterPreviewManager.PreviewType.CharacterSkill;
        SceneSingleton<CharacterPreviewManager>.Instance.PreloadCharacter(
			_curPreviewInfo.charId, _curPreviewInfo.stage, stageLevel, true, ResourcePriority.High, type);
		SetSkillInfo();

		// Tick runs on unscaled time, matching the Time.unscaledTime comparisons inside it.
		this._tickTimer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 0.2f, TimeType.Unscaled);
	}

	private void OnPanelStartClose()
	{
		if (this._tickTimer != null)
		{
			this._tickTimer.Cancel();
			this._tickTimer = null;
		}

		UIManager ui = Singleton<UIManager>.Instance;
		if (ui != null)
		{
			ui.ClosePanel(PanelType.LoadingResourcePanel);
		}
		CharacterPreviewManager preview = SceneSingleton<CharacterPreviewManager>.Instance;
		if (preview != null)
		{
			preview.ClosePreview();
		}
	}

	private void SetSkillInfo()
	{
		// Indexing past the skill list throws, so ShowNextSkill checks the bound before calling
		// here.
		this._skillId = _curPreviewInfo.skillId[this._curSkillIndex];
		CharacterPreviewManager preview = SceneSingleton<CharacterPreviewManager>.Instance;
		preview.PreloadSkill(_skillId);
		this._lastFinishedTime = 0f;
		this._waitForPlaySkill = true;
		// The loading panel stays up until PlaySkill finds the preview prepared.
		if (!preview.IsPrepared)
		{
			Singleton<UIManager>.Instance.OpenPanel(PanelType.LoadingResourcePanel);
		}

		SkillAnimationConfig.AnimationConfig animationConfig = SceneSingleton<SkillAnimationConfig>.Instance.GetConfig(_skillId);
		this._loopPlaybackDelay = animationConfig.loopPlaybackDelay;

		ConfigManager config = Singleton<ConfigManager>.Instance;
		SkillConfig skillConfig = config.Skill.GetConfigById(_skillId);
		// Slot 4 skills show only the name; other skills append their stage from the skill table.
		if (skillConfig.Slot == 4)
		{
			skillNameAndLv.text = LanUtil.GetLanStr(skillConfig.Name);
		}
		else
		{
			skillNameAndLv.text = string.Format(LanUtil.GetLanStr(2446),
			LanUtil.GetLanStr(skillConfig.Name), config.Skill.GetStage(_skillId));
		}
		skillDesc.text = LanUtil.GetLanStr(skillConfig.Desc);
		skillCD.text = string.Format(LanUtil.GetLanStr(2447), skillConfig.Cd);
		skillMP.text = string.Format(LanUtil.GetLanStr(2448), skillConfig.Cost);

		// Example: with 2 pooled items and 5 signs, 3 clones are created; with 5 pooled and 2
		// signs nothing is created, and the extra 3 are hidden by the loop below.
		int length = Mathf.Abs(skillConfig.SkillSign.Length - _signList.Count);
		if (_signList.Count < skillConfig.SkillSign.Length)
		{
			// 添加
			Transform trans = templateSignItem.transform;

			for (int i = 0; i < length; ++i)
			{
				SkillPreviewSignItem item = (SkillPreviewSignItem)Instantiate(templateSignItem, trans.position, trans.rotation);
				Transform itemTrans = item.transform;
				// The clones are parented under the grid so that repositionNow lays them out with
				// the rest.
				itemTrans.parent = signGrid.transform;
				itemTrans.localScale = Vector3.one;
				itemTrans.localRotation = trans.localRotation;
				_signList.Add(item);
			}
		}

		// _signList中所有的item以数组索引为UI顺序，更新所有的item
		for (int j = 0; j < _signList.Count; ++j)
		{
			SkillPreviewSignItem item = _signList[j];
			if (j >= skillConfig.SkillSign.Length)
			{
				item.gameObject.SetActive(false);
			}
			else
			{
				item.gameObject.SetActive(true);
				item.UpdateSign(skillConfig.SkillSign[j]);
			}
		}

		signGrid.repositionNow = true;
	}

	private void OnSkillFinished()
	{
		// Finish events while the panel is closed schedule no replay.
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		this._lastFinishedTime = Time.unscaledTime;
		this._waitForPlaySkill = true;
	}

	private void PlaySkill()
	{
		if (this._skillId == -1)
		{
			return;
		}
		CharacterPreviewManager preview = SceneSingleton<CharacterPreviewManager>.Instance;
		// When the preview is not ready, _waitForPlaySkill stays true, so the next tick retries.
		if (!preview.IsPrepared)
		{
			return;
		}

		UIManager ui = Singleton<UIManager>.Instance;
		if (ui.IsPanelOpend(PanelType.LoadingResourcePanel))
		{
			ui.ClosePanel(PanelType.LoadingResourcePanel);
		}

		this._waitForPlaySkill = false;
		preview.Preview(this._skillId);
	}
	
	public void ShowNextSkill()
	{
		// Example: with 3 skills at index 2, 3 > 2, so the panel closes instead of advancing.
		if ((this._curSkillIndex + 1) > (_curPreviewInfo.skillId.Length - 1))
		{
			this._openClosePanel.ClosePanel();
			return;
		}

		this._curSkillIndex++;
		this.SetSkillInfo();
	}
}
