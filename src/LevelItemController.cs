/*
 * Drives one level button. UpdateLevel sets the button, the lock, passed and new-unlock markers,
 * the optional boss portrait, the name, the star row and the level number from a LevelState and a
 * LevelConfig. Awake must run first: it finds the button, wires the click that calls PrepareLevel
 * for the current difficulty, and collects the existing star sprites, the first of which becomes
 * the clone template. A passed level shows one star per evaluated star in its clearance info,
 * reusing star sprites and cloning more when needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelItemController : MonoBehaviour
{
    public UIGrid gridStar;

    public UILabel labLevel;
    public UILabel labelLevelNum;

    public UISprite locked;
    public UISprite unLock;
    public UISprite now;
    public CharacterInfoController boss;

    private UIButton _levelBtn;
    private UISprite _templateStar;
    private List<UISprite> _stars;
    private LevelConfig _curLevelConfig;

    private void Awake()
    {
        _levelBtn = GetComponent<UIButton>();
        EventDelegate.Add(_levelBtn.onClick, OnSelectLevel);

        _stars = new List<UISprite>();
        gridStar.GetComponentsInChildren<UISprite>(_stars);
        // gridStar must hold at least one star sprite, because the first one is the template for
        // any extra stars.
        _templateStar = _stars[0];
    }

    public void UpdateLevel(LevelState levelState, LevelConfig levelConfig, int resourceId = 0)
    {
        if (_levelBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CharpterItem Button is null!");
            }
            return;
        }

        MissionMgr missMgr = Singleton<GameManager>.Instance.Mission;
        LevelDifficulty difficulty = missMgr.Difficulty;

        // NewUnLocked counts as unlocked; only Passed shows stars and the passed marker and
        // enables the boss.
        bool levelIsUnlocked = levelState != LevelState.Locked;
        bool isPassed = levelState == LevelState.Passed;

        _curLevelConfig = levelConfig;
        _levelBtn.isEnabled = levelIsUnlocked;
        _levelBtn.disabledColor = Color.gray;


        if (locked != null)
        {
            locked.gameObject.SetActive(!levelIsUnlocked);
        }

        if (unLock != null)
        {
            unLock.gameObject.SetActive(isPassed);
        }

        if (now != null)
        {
            now.gameObject.SetActive(levelState == LevelState.NewUnLocked);
        }

        if (boss != null)
        {
            boss.IsEnabled = isPassed;
            boss.SetCharacterManually(resourceId);
        }

        labLevel.text = LanUtil.GetLanStr(_curLevelConfig.LevelName);

        gridStar.gameObject.SetActive(isPassed);

        if (isPassed)
        {
            ClearanceInfo info = missMgr.GetLevelClearInfo(_curLevelConfig.Id, difficulty);
            SetStarList(info.GetEvaluateStars().Count);
        }

        SetLevelItemNum(_curLevelConfig.Id);
    }

    private void SetStarList(int maxStarNum)
    {
        UISprite star;
        int i = 0;
        // i carries over into the second loop, so every sprite from index maxStarNum up is hidden;
        // 2 stars with 3 sprites shows sprites 0 and 1 and hides sprite 2.
        for (int count = maxStarNum; i < count; i++)
        {
            if (i < _stars.Count)
            {
                star = _stars[i];
            }
            else
            {
                Transform trans = _templateStar.transform;
                // A clone copies the template's world position and rotation, is then reparented
                // with the template's local scale, and gridStar.Reposition sets its final place.
                star = GameObject.Instantiate(_templateStar, trans.position, trans.rotation) as UISprite;
                star.transform.parent = trans.parent;
                star.transform.localScale = trans.localScale;
                
                _stars.Add(star);
            }

            star.gameObject.SetActive(true);
        }

        for (int count = _stars.Count; i < count; i++)
        {
            _stars[i].gameObject.SetActive(false);
        }

        gridStar.Reposition();
    }

    private void OnSelectLevel()
    {
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        missionMgr.PrepareLevel(_curLevelConfig.Id, missionMgr.Difficulty);
    }

    private void SetLevelItemNum(int levelId)
    {
        // Boss levels leave the label unchanged; other levels show the last decimal digit of the
        // id, so id 1203 shows 3.
        if (boss != null)
            return;

        labelLevelNum.text = (levelId % 10).ToString();
    }
}
