/*
 * Displays one chapter entry in a chapter list: its number and name, star progress and lock state.
 * Clicking it either shows why the chapter is blocked or moves to the battle scene for it. Awake
 * checks the bound widgets, caches the transform and attaches the click handler. RefreshUI(int)
 * must run before a click, because both the click and the parameterless refresh use the stored
 * _chapterId. All data comes from the mission manager under its current difficulty.
 */
using UnityEngine;

public class ChapterItem : MonoBehaviour
{
    public UISprite _backgroundSp;
    public UILabel _chapterNumLbl;
    public UILabel _chapterNameLbl;
    public UISprite _chapterNameBGSp;
    public GameObject _starGo;
    public UILabel _starNumLbl;
    public UISprite _lockSp;
    public GameObject _lockGo;

    private int _chapterId;
    private Transform _cacheTransform;
    private Vector3 _tempV3 = Vector3.zero;

    private void Awake()
    {
        // If any widget is unbound, setup stops here: the transform stays uncached and no click
        // handler is attached.
        if (_backgroundSp == null || _chapterNumLbl == null || _chapterNameLbl == null 
            || _chapterNameBGSp == null || _starGo == null || _starNumLbl == null || _lockSp == null || _lockGo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ChapterItem bind error");
            }
            return;
        }

        _cacheTransform = transform;
        BindEvent();
    }

    public int ChapterId
    {
        get
        {
            return _chapterId;
        }
    }

    /// <summary>
    /// Repaints with the id stored by the last RefreshUI(int) call.
    /// </summary>
    public void RefreshUI()
    {
        RefreshUI(_chapterId);
    }

    public void RefreshUI( int chapterId)
    {
        _chapterId = chapterId;

        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        // Indexing the dictionary throws KeyNotFoundException for an id with no chapter config.
        SceneConfig sceneConfig = mission.LevelChapterConfigDics[chapterId];

        _chapterNumLbl.text = LanUtil.GetLanStr(sceneConfig.ChapterNum);
        _chapterNameLbl.text = LanUtil.GetLanStr(sceneConfig.SceneName);

        _tempV3 = _cacheTransform.localPosition;
        // Chapters alternate vertically, with even ids at DownY and odd ids at UpY; for example,
        // chapter 2 sits low and chapter 3 sits high.
        if (chapterId % 2 == 0)
        {
            _tempV3.y = LevelChapterPanel.DownY;
        }
        else
        {
            _tempV3.y = LevelChapterPanel.UpY;
        }
        _cacheTransform.localPosition = _tempV3;

        LevelSceneState state = mission.GetLevelSceneState(_chapterId, mission.Difficulty);
        // Any state other than Unlocked counts as locked: the stars are hidden, the lock is shown
        // and three sprites get the desaturate material.
        bool isUnLock = state == LevelSceneState.Unlocked;
        _starGo.SetActive(isUnLock);
        _lockGo.SetActive(!isUnLock);

        Material material = Singleton<UIManager>.Instance.DesaturateMaterial;
        _backgroundSp.CustomMaterial = isUnLock ? null : material;
        _chapterNameBGSp.CustomMaterial = isUnLock ? null : material;
        _lockSp.CustomMaterial = isUnLock ? null : material;

        int totalStarCount = mission.GetChapterStarCount(_chapterId);
        int getStarCount = mission.GetChapterGetStarCount(_chapterId);

        // The format receives stars earned first and the chapter total second.
        _starNumLbl.text = string.Format(LanUtil.GetLanStr(LanConstants.COMMON_1004), getStarCount, totalStarCount);
    }

    private void OnGameObjClick(GameObject go)
    {
        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        LevelSceneState state = mission.GetLevelSceneState(_chapterId, mission.Difficulty);

        AlertMgr alert = Singleton<AlertMgr>.Instance;
        // Each blocking state shows its own tip and returns, so only a state matching none of them
        // reaches the scene move.
        if (state == LevelSceneState.NotMeetPrecondition)
        {

            alert.OpenSimpleTips(LanUtil.GetLanStr(LanConstants.BATTLESCENEPANEL_3817));
 
            return;
        }

        if (state == LevelSceneState.PlayerLevelNotMeet)
        {
            int playerLevel = MissionMgr.GetSceneRequiredLevel(_chapterId);
            alert.OpenSimpleTips(string.Format(LanUtil.GetLanStr(LanConstants.BATTLESCENEPANEL_3804), playerLevel));
            return;
        }


        if (state == LevelSceneState.LowerDifficultySceneNotPass)
        {
            alert.OpenSimpleTips(string.Format(LanUtil.GetLanStr(LanConstants.BATTLESCENEPANEL_3816), _chapterId));
            return;
        }

        if (state == LevelSceneState.LowerNormalSceneNotPass)
        {
            // This tip names the previous chapter, for example chapter 3 when chapter 4 is
            // clicked; the lower-difficulty case names the clicked chapter itself.
            alert.OpenSimpleTips(string.Format(LanUtil.GetLanStr(LanConstants.BATTLESCENEPANEL_3816), _chapterId-1));
            return;
        }

        SceneSingleton<MainSceneUIManager>.Instance.MoveToScene(SceneType.BattleScene, false, _chapterId);
    }

    private void BindEvent()
    {
        // Assigning onClick replaces any click handler already set on this object's listener.
        UIEventListener.Get(gameObject).onClick = OnGameObjClick;
    }
}
