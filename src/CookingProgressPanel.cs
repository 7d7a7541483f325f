/*
 * Plays a timed cooking sequence and then a reward screen for the food the cook manager has
 * selected. Opening with a parameter starts a timer that calls Cooking every UPDATE_RATE seconds.
 * Each call advances the progress bar, shows the current stage's Live2D dialogue lines, resolves
 * star effects, and moves to the next stage until CookMgr.CookingSetting.NeedString stages have
 * passed. FinishCook then fires CookCompletedEvent and swaps to the reward view, where eating or
 * giving up goes through the cook manager, whose result event closes the panel. Opening without a
 * parameter skips straight to the reward view.
 */
using System.Text;
using UnityEngine;

[RequireComponent (typeof(OpenClosePanel))]
public class CookingProgressPanel : MonoBehaviour {

	public UIGrid enjoyGrid;

	public UIButton startEnjoyButton;
	public UIButton giveUpEnjoyButton;
	public UIButton skipButton;
	public GameObject soulTitle;

	public UILabel cookItemNameLabel;
	public UILabel rewardItemNameLabel;

	public UILabel addHealthLabel;
	public UILabel addGoldLabel;
	public UILabel addExpLabel;
	public UILabel leftModelDescriptionLabel;
	public UILabel rightModelDescriptionLabel;

	public UISprite progressBarSprite;
	public UILabel progressPercentLabel;
	public UILabel progressTextLabel;

	public UISprite foodSprite;

	public UIPlayTween leftTextTween;
	public UIPlayTween rightTextTween;

	public GameObject rewardPanelObj;
	public GameObject makeFoodPanelObj;

	public UIEventTrigger rewardCloseTrigger;

	public System.Collections.Generic.List<EventDelegate> CookCompletedEvent;
	public System.Collections.Generic.List<EventDelegate> CookEffectiveEvent;

	public LAppModelProxy leftLive2d;
	public LAppModelProxy rightLive2d;

	public float closePanelDelay;
	public float endCookDelay;

	/// <summary>
	/// Progress target added per stage: stage n aims the bar at n times this value, capped at 1.
	/// </summary>
	public float progressAmount = 0.25f;
	public GoodCookLevel[] goodCookLevels;
	public float fixedEndCookTime;

	private OpenClosePanel _selfOpenClosePanel;

	private float _curPercents;
	private float _lastPercents;
	private float _endPercents;
	private int _cookStrListIndex;
	private float _addSpeed;
	private float _elapsedTime;
	private float _endDialogueTime;
	/// <summary>
	/// Dialogue lines of the current stage; each line's delayTime is an offset from the stage
	/// start, not from the previous line.
	/// </summary>
	private CookLive2DConfig[] _curDialogueConfig;
	private int _curDialogueIndex;
	private bool _hasDialogue;
	private float _startSpeakTime;
	private int _cookStarLevel;

	private TimerEvent _timeEvent;
	private TimerEvent _endCookEvent;

	/// <summary>
	/// Seconds per Cooking call; _elapsedTime advances by this fixed step rather than by measured
	/// time.
	/// </summary>
	private const float UPDATE_RATE = 0.1f;

	/// <summary>
	/// Index of the next star slot to animate; it moves on only after a good cook, so stars fill
	/// from the first slot.
	/// </summary>
	private int _goodCookIndex;
	private float _endCookEffectTime;
	private bool _hasPlayingCookEffect;

	void Awake()
	{
		if (
			cookItemNameLabel == null || rewardItemNameLabel == null
			|| addHealthLabel == null || addGoldLabel == null
			|| leftModelDescriptionLabel == null || rightModelDescriptionLabel == null
			|| progressBarSprite == null
			|| leftTextTween == null || rightTextTween == null
			|| rewardCloseTrigger == null || makeFoodPanelObj == null
			|| addExpLabel == null || startEnjoyButton == null
			|| giveUpEnjoyButton == null || soulTitle == null
			|| enjoyGrid == null || skipButton == null
		)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			// Returning here leaves the open event, the buttons and the cook manager events
			// unhooked for this panel.
			return;
		}

		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;

		EventDelegate.Add(startEnjoyButton.onClick, EatFood);
		EventDelegate.Add(giveUpEnjoyButton.onClick, GiveUpEatFood);
		EventDelegate.Add(skipButton.onClick, SkipCookAnimation);

		CookMgr mgr = Singleton<GameManager>.Instance.CookMgr;
		mgr.OnUseFoodResultEvent += OnUseCookResult;
		mgr.OnSetCanGiveUpFoodEvent += OnSetCanGiveFood;
	}

	void OnDestroy()
	{
		if (_selfOpenClosePanel != null)
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr != null)
		{
			gameMgr.CookMgr.OnUseFoodResultEvent -= OnUseCookResult;
			gameMgr.CookMgr.OnSetCanGiveUpFoodEvent -= OnSetCanGiveFood;
		}

		if (_timeEvent != null)
		{
			_timeEvent.Cancel();
			_timeEvent = null;
		}
		if (_endCookEvent != null)
		{
			_endCookEvent.Cancel();
			_endCookEvent = null;
		}
	}

	void OnPanelOpenStart(object param)
	{
		skipButton.gameObject.SetActive(false);
		// A non-null open parameter starts a fresh cooking run; null shows the reward view at once
		// for an uneaten food, with stars lit from the stored star level.
		if (param != null)
		{
			ResetCookReward();
			ResetCookDialoge();
			_timeEvent = Singleton<TimerEventMgr>.Instance.Add(1, Cooking, 0, UPDATE_RATE, TimeType.Unscaled);
		}
		else
		{
			ResetCookReward();
			OpenEndCookPanel(true);
		}
	}

	void ResetCookReward()
	{
		CookingConfig curMakeFoodItem = Singleton<GameManager>.Instance.CookMgr.CurSelectFoodConfig;
		cookItemNameLabel.text = LanUtil.GetLanStr(curMakeFoodItem.FoodName);
		rewardItemNameLabel.text = LanUtil.GetLanStr(curMakeFoodItem.FoodName);

		_cookStarLevel = Singleton<GameManager>.Instance.CookMgr.UnfinishEatFoodStar;

		float addHealth = curMakeFoodItem.AddEnergy;
		float addGold = curMakeFoodItem.AddGold;
		float addExp = curMakeFoodItem.AddCookExp;
		// Each reward is the base value scaled by (1 + star ratio) and then by the food profit
		// factor. Example: gold 100 with a ratio of 0.5 gives 150, and a profit factor of 1.2
		// turns that into 180 before rounding.
		float partialReward = CookMgr.CookingSetting.GetRewardRatio(_cookStarLevel);
		addHealth = addHealth + addHealth * partialReward;
		addGold = addGold + addGold * partialReward;
		addExp = addExp + addExp * partialReward;

		float food = Singleton<GameManager>.Instance.CookMgr.FoodProfit * Global.INT_TO_FLOAT_FACTOR;
		addHealth *= food;
		addGold *= food;
		addExp *= food;

		addHealthLabel.text = string.Format(LanUtil.GetLanStr(3406), MathUtil.RoundToInt(addHealth));
		addGoldLabel.text = string.Format(LanUtil.GetLanStr(3406), MathUtil.RoundToInt(addGold));
		addExpLabel.text = string.Format(LanUtil.GetLanStr(3406), MathUtil.RoundToInt(addExp));

		ResourceConfig newAtlasConfig = null;
		ResourceConfig.Resource newFoodResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.FoodBig, curMakeFoodItem.FoodId, out newAtlasConfig);
		// Without a matching resource, the sprite keeps its previous atlas and name but is still
		// resized.
		if (newFoodResource != null)
		{
			foodSprite.atlas = newAtlasConfig.IconAtlas;
			foodSprite.spriteName = newFoodResource.iconSprite;
		}
		foodSprite.MakePixelPerfect();

		startEnjoyButton.gameObject.SetActive(false);
		giveUpEnjoyButton.gameObject.SetActive(false);
		soulTitle.SetActive(false);
	}

	void ResetCookDialoge()
	{
		CookMgr cookMgr = Singleton<GameManager>.Instance.CookMgr;
		string cookModelPath = cookMgr.GetCookModelName();
		StringBuilder cacheSb = Global.defaultStringBuilder;
		cacheSb.Clear();
		// Both chefs load the same model file name, each from its own folder.
		string cookModelName = cacheSb.Append(cookModelPath).Append(".model.json").ToString();
		leftLive2d.LoadModel("Live2d/Cooking/luqiya/", cookModelName);
		rightLive2d.LoadModel("Live2d/Cooking/zhiji/", cookModelName);

		_hasPlayingCookEffect = false;

		_cookStrListIndex = 0;

		progressPercentLabel.text = string.Format(LanUtil.GetLanStr(4004), 0);
		progressBarSprite.fillAmount = 0;
		progressTextLabel.text = LanUtil.GetLanStr(3495);

		_curPercents = 0;
		_lastPercents = 0;
		_endPercents = 0;
		_addSpeed = 0;
		_elapsedTime = 0;

		_goodCookIndex = 0;
		rewardPanelObj.SetActive(false);
		makeFoodPanelObj.SetActive(true);

		// All star slots are cleared before stage 0 starts.
		for (int i = 0; i < goodCookLevels.Length; i++)
		{
			goodCookLevels[i].InitCook();
		}

		InitDialogue();
	}

	/// <summary>
	/// The order in each tick is progress, then the next dialogue line, then the star result, then
	/// the stage change. InitDialogue zeroes _elapsedTime before the last line adds UPDATE_RATE, so
	/// the next call in a new stage already sees 0.1 elapsed.
	/// </summary>
	void Cooking()
	{
		UpdateProgress();
		if (_hasDialogue && _elapsedTime >= _startSpeakTime)
		{
			ShowDialogue();	
		}
		if (_hasPlayingCookEffect && _elapsedTime >= _endCookEffectTime)
		{
			_hasPlayingCookEffect = false;

			// The result is read at the stage index before it advances. An unsuccessful cook does
			// not move _goodCookIndex, so the next effect plays in the same slot.
			bool hasGoodCook = Singleton<GameManager>.Instance.CookMgr.CookingProgressResultList[_cookStrListIndex].isGoodCook;
			goodCookLevels[_goodCookIndex].FinishCook(hasGoodCook);
			if (hasGoodCook)
			{
				_goodCookIndex = _goodCookIndex + 1;
			}
		}
		if (_elapsedTime >= _endDialogueTime)
		{
			_cookStrListIndex = _cookStrListIndex + 1;
			// After the last stage, the text bubbles are hidden, the tick timer is cancelled, and
			// FinishCook is scheduled after endCookDelay instead of being called at once.
			if (_cookStrListIndex >= CookMgr.CookingSetting.NeedString)
			{
				leftTextTween.Play(false);
				rightTextTween.Play(false);

				if (_timeEvent != null)
				{
					Singleton<TimerEventMgr>.Instance.Cancel(_timeEvent);
					_timeEvent = null;
				}

				_endCookEvent = Singleton<TimerEventMgr>.Instance.Add(endCookDelay, FinishCook, TimeType.Unscaled);
			}
			else
			{
				InitDialogue();
			}
		}
		_elapsedTime = _elapsedTime + UPDATE_RATE;
	}

	/// <summary>
	/// Reached either from the delayed timer or from SkipCookAnimation; the pending end timer is
	/// cancelled first, so a skip during the delay does not let it run a second time.
	/// </summary>
	void FinishCook()
	{
		if (_endCookEvent != null)
		{
			Singleton<TimerEventMgr>.Instance.Cancel(_endCookEvent);
			_endCookEvent = null;
		}

		EventDelegate.Execute(CookCompletedEvent);
		OpenEndCookPanel(false);
	}

	/// <summary>
	/// isUnfinished is true only for the parameterless open. In that case every slot is cleared and
	/// the first _cookStarLevel slots are lit, so the number of stars shown comes from the cook
	/// manager rather than from the animation.
	/// </summary>
	private void OpenEndCookPanel(bool isUnfinished)
	{
		progressTextLabel.text = LanUtil.GetLanStr(3496);
		rewardPanelObj.SetActive(true);
		makeFoodPanelObj.SetActive(false);
 		startEnjoyButton.gameObject.SetActive(true);
		skipButton.gameObject.SetActive(false);

		// The give-up button and its title appear only while the cook manager allows giving up;
		// OnSetCanGiveFood applies the same rule when that changes.
		if (Singleton<GameManager>.Instance.CookMgr.CanGiveUpFood)
		{
			giveUpEnjoyButton.gameObject.SetActive(true);
			soulTitle.SetActive(true);
		}
		else
		{
			giveUpEnjoyButton.gameObject.SetActive(false);
			soulTitle.SetActive(false);
		}

		// The grid is laid out after the buttons change visibility.
		enjoyGrid.Reposition();

		if (isUnfinished)
		{
			for (int i = 0; i < goodCookLevels.Length; i++)
			{
				goodCookLevels[i].InitCook();
			}
			for (int i = 0; i < _cookStarLevel; i++)
			{
				goodCookLevels[i].FinishCook(true);	
			}
		}
	}

	/// <summary>
	/// Steps the bar toward _endPercents by _addSpeed per tick, rewriting the label only after a
	/// gain of at least 0.01. Once the target is reached or passed, the value snaps to it exactly.
	/// Example: at 0.004 per tick, the label is rewritten every third tick, when the gain reaches
	/// 0.012.
	/// </summary>
	void UpdateProgress()
	{
		if (_curPercents < _endPercents)
		{
			_curPercents = _curPercents + _addSpeed * UPDATE_RATE;
			if (_curPercents - _lastPercents >= 0.01f)
			{
				int percent = Mathf.FloorToInt(_curPercents * 100f);
				progressPercentLabel.text = string.Format(LanUtil.GetLanStr(4004), percent);
				_lastPercents = _curPercents;
			}
		}
		else
		{
			_curPercents = _endPercents;
			_lastPercents = _endPercents;
			progressPercentLabel.text = string.Format(LanUtil.GetLanStr(4004), Mathf.FloorToInt(_endPercents * 100f));
		}
		progressBarSprite.fillAmount = _curPercents;
	}

	/// <summary>
	/// Model id 1 drives the left chef; every other id drives the right one.
	/// </summary>
	void ChangeChefMotion(int modelId, string aniName)
	{
		if (modelId == 1)
		{
			leftLive2d.StartRandomMotion(aniName, 3);	
		}
		else
		{
			rightLive2d.StartRandomMotion(aniName, 3);
		}
	}

	void InitDialogue()
	{
		CookMgr cookMgr = Singleton<GameManager>.Instance.CookMgr;
		// Loads stage _cookStrListIndex: its dialogue config, the bar target and speed, the first
		// line's start time and the star effect end time.
		CookMgr.CookProgressResult dialogueResult = cookMgr.CookingProgressResultList[_cookStrListIndex];
		CookingLive2DConfig dialogueConfig = Singleton<ConfigManager>.Instance.CookingLive2dConfig.GetConfigById(dialogueResult.textID);
		_curDialogueConfig = dialogueConfig.Live2D;
		_curDialogueIndex = 0;
		float curPercents = _cookStrListIndex * progressAmount;
		_endPercents = curPercents < 1 ? curPercents : 1;
		_endDialogueTime = dialogueConfig.LastTime;
		// This speed makes the bar reach its target 0.5 seconds before the stage ends. Example:
		// going from 0.25 to 0.5 with LastTime 3 gives 0.1 per second, or 0.01 per tick, arriving
		// at 2.5 seconds. Stage 0 aims at 0, so the bar does not move.
		_addSpeed = (_endPercents - _curPercents) / (_endDialogueTime - 0.5f);
		// delayTime is scaled by 0.001, so 1500 starts the first line at 1.5 seconds.
		_startSpeakTime = _curDialogueConfig[0].delayTime * 0.001f;
		_hasDialogue = true;
		_elapsedTime = 0;

		// The star result resolves fixedEndCookTime seconds before the stage ends.
		_endCookEffectTime = _endDialogueTime - fixedEndCookTime;

		// Hides both speech bubbles left over from the previous stage.
		leftTextTween.Play(false);
		rightTextTween.Play(false);

		ShowCookLevel();

		// The skip button appears only once a stage starts, and only when giving up is allowed.
		if (cookMgr.CanGiveUpFood)
		{
			skipButton.gameObject.SetActive(true);
		}
	}

	void ShowCookLevel()
	{
		// Only stages 1 to 3 start a star effect, so at most three slots animate in one run.
		if (_cookStrListIndex > 0 && _cookStrListIndex < 4)
		{
			goodCookLevels[_goodCookIndex].StartCook();
			_hasPlayingCookEffect = true;
		}
	}

	void ShowDialogue()
	{
		CookLive2DConfig dialogue = _curDialogueConfig[_curDialogueIndex];
		ChangeChefMotion(dialogue.modelId, dialogue.aniName);
		if (dialogue.modelId == 1)
		{
			leftModelDescriptionLabel.text = LanUtil.GetLanStr(dialogue.stringId);
			leftTextTween.PlayForward();
		}
		else
		{
			rightModelDescriptionLabel.text = LanUtil.GetLanStr(dialogue.stringId);
			rightTextTween.PlayForward();
		}
		// After the last line, no more lines play in this stage; otherwise the next line's offset
		// becomes the new start time.
		_curDialogueIndex = _curDialogueIndex + 1;
		if (_curDialogueIndex >= _curDialogueConfig.Length)
		{
			_hasDialogue = false;
		}
		else
		{
			_startSpeakTime = _curDialogueConfig[_curDialogueIndex].delayTime * 0.001f;
		}
	}

	void PlayEffectAndClosePanel()
	{
		EventDelegate.Execute(CookEffectiveEvent);

		// The panel closes after closePanelDelay, once the effect event has been executed.
		Singleton<TimerEventMgr>.Instance.Add(closePanelDelay, _selfOpenClosePanel.ClosePanel, TimeType.Unscaled);
	}

	void EatFood()
	{
		Singleton<GameManager>.Instance.CookMgr.EatCurFood(EatFoodType.Eat);
	}

	/// <summary>
	/// Called by the cook manager after EatCurFood: eating plays the effect and closes the panel
	/// later, while any other result closes it at once.
	/// </summary>
	void OnUseCookResult( EatFoodType type)
	{
		if (type == EatFoodType.Eat)
		{
			PlayEffectAndClosePanel();
		}
		else
		{
			_selfOpenClosePanel.ClosePanel();
		}

	}

	void OnSetCanGiveFood()
	{
		// Only the reward view shows these controls, so changes that arrive during cooking are
		// ignored; OpenEndCookPanel reads the current value when it shows them.
		if (!rewardPanelObj.activeInHierarchy)
		{
			return;
		}

		if (Singleton<GameManager>.Instance.CookMgr.CanGiveUpFood)
		{
			giveUpEnjoyButton.gameObject.SetActive(true);
			soulTitle.SetActive(true);
		}
		else
		{
			giveUpEnjoyButton.gameObject.SetActive(false);
			soulTitle.SetActive(false);
		}
	}

	void GiveUpEatFood()
	{
		// Asks for confirmation; only a yes answer gives up the food through the cook manager.
		Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3497), DoGiveUpEatFood);
	}

	void DoGiveUpEatFood(bool yesOrNo)
	{
		if (yesOrNo)
		{
			Singleton<GameManager>.Instance.CookMgr.EatCurFood(EatFoodType.GiveUp);
		}
	}

	/// <summary>
	/// Cancels the tick timer, lights the first _cookStarLevel stars without waiting for their
	/// effects, and finishes at once, skipping endCookDelay.
	/// </summary>
	void SkipCookAnimation()
	{
		if (_timeEvent != null)
		{
			Singleton<TimerEventMgr>.Instance.Cancel(_timeEvent);
			_timeEvent = null;
		}

		for (int i = 0; i < _cookStarLevel; i++ )
		{
			goodCookLevels[i].FinishCook(true);
		}

		FinishCook();
	}
}
