/*
 * Drives the chapter selection panel: a recycled scrolling list of chapters, a progress strip,
 * Normal/Elite difficulty toggles and a claim-all button. Awake checks the bound fields, creates
 * one named SpecTransform slot per guide chapter id from level setting 1, then subscribes to
 * panel, list, toggle, button and MissionMgr events. Opening the panel or changing difficulty runs
 * RefreshUI, which redraws the progress strip, resizes or redraws the wrap list, positions the
 * scroll bar from the current scene id and updates the claim-all state. The wrap list reports its
 * item pool through OnInitItemList and OnAddItem, and OnInitializeItem fills pooled items by
 * wrapIndex with chapter ids starting at 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelChapterPanel : MonoBehaviour
{
	private OpenClosePanel _selfOpenClose;
	public LevelChapterProgessPanel _levelChapterProgressPanel;
	public UIWrapContent _wrapContent;
	public UIScrollView _uIScrollView;
	public UIScrollBar _scrollBar;

	public UIToggle _normal;
	public UIToggle _elite;
	public GameObject _normalHitGo;
	public GameObject _hardHitGo;

    public UIButton _receiveAllBtn;
    public UISprite _receiveAllBtnSp;

    /// <summary>
    /// Number of chapters visible at once; it is subtracted from the total to get the scrollable
    /// range used for the scroll bar.
    /// </summary>
    public int _pageCount = 5;

    public static int UpY = 10;
    public static int DownY = -10;

    private List<ChapterItem> _chapterItemList = new List<ChapterItem>();

    /// <summary>
    /// Chapter ids from the guide setting; a chapter's position in this list is the slot index it
    /// is registered under in specTransformList.
    /// </summary>
    private List<int> _guideChapterIdList = new List<int>();

    public SpecTransformList specTransformList;

	void Awake ()
	{
		if(_levelChapterProgressPanel == null
            || _wrapContent == null 
            || _uIScrollView == null 
            || _normal == null 
            || _elite == null
            || _receiveAllBtn == null
            || _receiveAllBtnSp == null
            || specTransformList == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("LevelChapterPanel bind error");
			}
			
			return;
		}

        LevelSetting levelSetting = Singleton<ConfigManager>.Instance.LevelSetting.FindConfigById(1);

        _guideChapterIdList.Clear();
        _guideChapterIdList.AddRange(levelSetting.GuideLevel);

        // Slots are created with the chapter id as name and a null transform; OnInitializeItem
        // fills them once the matching chapter item is drawn.
        specTransformList.specTransformList.Clear();
        for(int i=0,max=_guideChapterIdList.Count;i<max;i++)
        {
            SpecTransformList.SpecTransform specTransform = new SpecTransformList.SpecTransform();
            specTransform.Name = _guideChapterIdList[i].ToString();
            specTransform.SpecObjTran = null;
            specTransformList.specTransformList.Add(specTransform);
        }
		
		// Fetched after the binding check, so when a binding is missing _selfOpenClose stays null
		// and BindEvent never runs.
		_selfOpenClose = GetComponent<OpenClosePanel> ();
		
		BindEvent ();
	}
	
	void OnDestroy()
	{
		UnBindEvent ();
	}
	
	private void OnPanelStartOpen(object arg1)
	{
		RefreshUI();
	}
	
	private void RefreshUI()
	{
		// RefreshUI and the handlers below return early while the panel is not opened, so changes
		// made while it is closed show up only at the next open.
		if(!_selfOpenClose.IsOpened)
		{
			return;
		}

        _levelChapterProgressPanel.RefreshUI();

        UpdateLists();

        //计算纵向进度滚动条的初始位置
        int curSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        curSceneId--;//转成List的索引位置
        int totalChapterCount = Singleton<GameManager>.Instance.Mission.LevelChapterConfigLists.Count;

        // Example: with 15 chapters, _pageCount 5 and current scene 6, the index is 5, the range
        // is 10 and the scroll value is 0.5.
        int pageHeight = totalChapterCount - _pageCount;
        float initValue = 1.0f / pageHeight * curSceneId;

        _scrollBar.value = initValue;

        RefreshRewardState();
	}

    private void RefreshRewardState()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        bool isCanReceive = Singleton<GameManager>.Instance.Mission.CurDiffIsCanReceiveStarReward();

        // Disabling the UIButton component stops clicks, and the desaturate material greys the
        // sprite to match.
        _receiveAllBtn.enabled = isCanReceive;
        _receiveAllBtnSp.CustomMaterial = isCanReceive ? null : Singleton<UIManager>.Instance.DesaturateMaterial;

        _normalHitGo.SetActive(false);
        _hardHitGo.SetActive(false);
    }

    private void UpdateLists()
    {
        List<SceneConfig> chapterConfigList = Singleton<GameManager>.Instance.Mission.LevelChapterConfigLists;

        // Calls ForceUpdateItemList when the last index already matches the chapter count (for
        // example 15 chapters and MaxIndex 14), and assigns the new MaxIndex otherwise.
        if (_wrapContent.MaxIndex == (chapterConfigList.Count - 1))
        {
            _wrapContent.ForceUpdateItemList();
        }
        else
        {
            _wrapContent.MaxIndex = chapterConfigList.Count - 1;
        }
    }

	private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(!_selfOpenClose.IsOpened)
		{
			return;
		}

        // wrapIndex picks the pooled item and realIndex picks the chapter, so realIndex 0 shows
        // chapter 1; _chapterItemList must already be filled by OnInitItemList.
        _chapterItemList[wrapIndex].RefreshUI(realIndex + 1);

        ChapterItem chapterItem = _chapterItemList[wrapIndex];
        int chapterId = chapterItem.ChapterId;

        int index = _guideChapterIdList.IndexOf(chapterId);
        // A guide chapter registers its transform in the slot at its position in
        // _guideChapterIdList; any other chapter is skipped.
        if(index != -1)
        {
            specTransformList.SetTransform(chapterItem.transform, index);
        }
	}

    private void OnInitItemList()
    {
        // Rebuilt from the wrap content's pool so that _chapterItemList[wrapIndex] lines up with
        // the order of ItemList.
        _chapterItemList.Clear();

        List<Transform> itemList = _wrapContent.ItemList;
        for(int i=0;i<itemList.Count;i++)
        {
            Transform tran = itemList[i];

            ChapterItem chapterItem = tran.GetComponent<ChapterItem>();

            _chapterItemList.Add(chapterItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        ChapterItem chapterItem = item.GetComponent<ChapterItem>();
        // Items added to the pool later are appended in the order the wrap content reports them.
        _chapterItemList.Add(chapterItem);
    }

    private void ChangeToNormalDifficulty()
    {
        if(!_selfOpenClose.IsOpened)
        {
            return;
        }

        // onChange fires for the toggle being turned off as well as the one being turned on; only
        // the one now on goes further.
        if(!UIToggle.current.value)
        {
            return;
        }

        MissionMgr missMgr = Singleton<GameManager>.Instance.Mission;
        LevelDifficulty difficulty = missMgr.Difficulty;

        // Re-selecting the current difficulty does not refresh.
        if(difficulty == LevelDifficulty.Normal)
        {
            return;
        }

        missMgr.Difficulty = LevelDifficulty.Normal;

        RefreshUI();
    }

    private void ChangeToEliteDifficulty()
    {
        if(!_selfOpenClose.IsOpened)
        {
            return;
        }

        if(!UIToggle.current.value)
        {
            return;
        }

        MissionMgr missMgr = Singleton<GameManager>.Instance.Mission;
        LevelDifficulty difficulty = missMgr.Difficulty;

        if(difficulty == LevelDifficulty.Elite)
        {
            return;
        }

        missMgr.Difficulty = LevelDifficulty.Elite;

        RefreshUI();
    }

    private void OnReceiveAllBtnClick()
    {
        bool result = Singleton<GameManager>.Instance.Mission.ReqReceiveAllLevelStarRewardMessage();

        // A false result shows tip 160014; on success nothing happens here, and RefreshRewardState
        // updates the button through OnStarRewardChangeEvent.
        if (!result)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160014), null);
        }
    }

	private void BindEvent()
	{
		_selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;

		_wrapContent.onInitializeItem += OnInitializeItem;
        _wrapContent.OnInitItemList += OnInitItemList;
        _wrapContent.OnAddItemEvent += OnAddItem;

        EventDelegate.Add(_normal.onChange, ChangeToNormalDifficulty);
        EventDelegate.Add(_elite.onChange, ChangeToEliteDifficulty);

        EventDelegate.Add(_receiveAllBtn.onClick, OnReceiveAllBtnClick);

        Singleton<GameManager>.Instance.Mission.OnStarRewardChangeEvent += RefreshRewardState;
	}
	
	private void UnBindEvent()
	{
		// _selfOpenClose stays null when Awake returns at the binding check, so it is tested
		// before unsubscribing.
		if(_selfOpenClose != null)
		{
			_selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
		}

		if(_wrapContent != null)
		{
			_wrapContent.onInitializeItem -= OnInitializeItem;
            _wrapContent.OnInitItemList -= OnInitItemList;
            _wrapContent.OnAddItemEvent -= OnAddItem;
		}

		if(Singleton<GameManager>.Instance)
		{
            Singleton<GameManager>.Instance.Mission.OnStarRewardChangeEvent -= RefreshRewardState;
		}
	}

}
