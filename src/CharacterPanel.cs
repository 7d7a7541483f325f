/*
 * Drives the character screen: it shows the current character's portrait, name, title, stars and
 * type, and routes a row of toggles to six sub panels such as upgrade, equipment and soul wheel.
 * Opening the panel picks a character and a sub panel, optionally from an encoded int parameter,
 * then sets up the shared character selector and refreshes everything. Later changes arrive
 * through GameManager events. Picking another character runs a two-portrait slide-and-fade, and
 * MainPlayer.CurCharacter changes and the display refreshes only when that finishes. Locked
 * characters get lock panels instead of sub panels, and an unlock plays a timed effect before the
 * default sub panel opens.
 */
using System.Text;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CharacterPanel : MonoBehaviour
{
    public const int MIN_SORT_ORDER = 3;
    public const int MAX_SORT_ORDER = 6;

    /// <summary>
    /// 角色头像
    /// </summary>
    public PortraitController playerPortrait;

    /// <summary>
    /// 角色等级,姓名文本
    /// </summary>
    public UILabel nameLabel;

    /// <summary>
    /// 角色类型
    /// </summary>
    public CharacterTypeIcon characterType;

    /// <summary>
    /// 角色称号
    /// </summary>
    public UILabel characterTitle;

    /// <summary>
    /// 英雄星级，突破后星级会改变
    /// </summary>
    public GrowthLevelStars growthLevelStars;

    /// <summary>
    /// 底下按钮列
    /// </summary>
    public UIGrid lowerButtonGrid;
    /// <summary>
    /// Two decorations in the lower button row. UpdateStaticBloodToggle moves them between the
    /// MoveTo and From positions below, depending on whether the static blood button is shown.
    /// </summary>
    public Transform sprite1;
    public Transform sprite2;
    /// <summary>
    /// Positions used while the static blood button is visible. The From values are used while it
    /// is hidden.
    /// </summary>
    public Vector3 sprite1MoveTo = new Vector3(-380f, -10f);
    public Vector3 sprite2MoveTo = new Vector3(248f, 10f);
    public Vector3 sprite1From = new Vector3(-280f, -5.6f);
    public Vector3 sprite2From = new Vector3(348f, 15f);

    /// <summary>
    /// 角色属性信息面板
    /// </summary>
    public OpenClosePanel characterProperty;

    /// <summary>
    /// 角色升级面板
    /// </summary>
    public OpenClosePanel characterUpgrade;

    /// <summary>
    /// 角色装备升级面板
    /// </summary>
    public OpenClosePanel equipStrengthen;

    /// <summary>
    /// 角色轮盘面板
    /// </summary>
    public OpenClosePanel soulWheel;

    /// <summary>
    /// 角色友情
    /// </summary>
    public OpenClosePanel characterFriendShip;

    /// <summary>
    /// 角色的突破面板
    /// </summary>
    public OpenClosePanel characterGrowthLevel;

    /// <summary>
    /// 角色的附灵面板
    /// </summary>
    public OpenClosePanel staticBlood;

    /// <summary>
    /// 角色尚未解锁
    /// </summary>
    public OpenClosePanel lockCharacter;

    /// <summary>
    /// 角色尚未解锁
    /// </summary>
    public OpenClosePanel lockCharacterInfo;

    /// <summary>
    /// 选人界面
    /// </summary>
    public OpenClosePanel selectCharacterPanel;

    /// <summary>
    /// 切换面板按钮Group
    /// </summary>
    public int toggleGroup;

    /// <summary>
    /// 主页面上默认打开按钮
    /// </summary>
    public UIToggle defaultOpenToggle;

    /// <summary>
    /// 升级按钮
    /// </summary>
    public UIToggle upgradeToggle;

    /// <summary>
    /// 印记按钮
    /// </summary>
    public UIToggle soulAbilityToggle;
    public UISprite soulAbilitySpr;

    /// <summary>
    /// 装备按钮
    /// </summary>
    public UIToggle equipStrengthToggle;
    public UISprite equipStrengthSprite;

    /// <summary>
    /// 友情
    /// </summary>
    public UIToggle friendshipToggle;

    /// <summary>
    /// 等阶提升
    /// </summary>
    public UIToggle characterGrowthLevelToggle;
    public UISprite growthLevelSpr;

    /// <summary>
    /// 附灵系统按钮
    /// </summary>
    public UIToggle staticBloodToggle;
    public UISprite staticBloodSpr;
    public UISprite imgRestrain;

    /// <summary>
    /// 底下按钮的根节点
    /// </summary>
    public GameObject toggleRoot;
    /// <summary>
    /// Arrows and tween that scroll the lower button row. moveRoot at local x 0 counts as scrolled
    /// fully left.
    /// </summary>
    public UIEventTrigger moveLeft;
    public UIEventTrigger moveRight;
    public UIPlayTween moveRoot;
    /// <summary>
    /// Clicking the character image opens the character data panel for MainPlayer.CurCharacter.
    /// </summary>
    public UIEventTrigger imgCharacter;

    #region 当前选中的toggle控制
    /// <summary>
    /// 当前按钮
    /// </summary>
    private UIToggle _curToggle;
    #endregion

    /// <summary>
    /// 解锁特效
    /// </summary>
    public OneTimeEffect unLockEffectPlay;
    /// <summary>
    /// 特效播放开始到播放完成一共播放时间
    /// </summary>
    public int unLockPlayDelay;
    /// <summary>
    /// 解锁倒计时
    /// </summary>
    private TimerEvent _unLockDelayTimer;

    /// <summary>
    /// 当前角色头像
    /// </summary>
    private PortraitController _curPlayerPortrait;
    private UIWidget _curPlayerProtraitWidget;

    /// <summary>
    /// 剩余角色头像
    /// </summary>
    private PortraitController _nextPlayerPortrait;
    private UIWidget _nextPlayerPortraitWidget;
    /// <summary>
    /// Off-stage slots to the right (_nextPos) and left (_prevPos) of the portrait. Each is offset
    /// by the portrait width minus spaceX; with a width of 200 and spaceX 52, they sit 148 units
    /// right and 148 units left of _curPos.
    /// </summary>
    private Vector3 _nextPos;
    /// <summary>
    /// 前一个角色头像，因为第一个角色前没角色
    /// </summary>
    private Vector3 _prevPos;
    /// <summary>
    /// 当前角色头像对应坐标
    /// </summary>
    private Vector3 _curPos;
    private TweenPosition _tweenCurPos;
    private TweenPosition _tweenNextPos;
    private TweenAlpha _tweenCurAlpha;
    private TweenAlpha _tweenNextAlpha;
    /// <summary>
    /// Target character of a running slide. MainPlayer.CurCharacter is only set to it when the
    /// slide finishes.
    /// </summary>
    private int _tempCharacterId;
    public int spaceX = 52;
    public float tweenTime = 0.2f;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// None means no direction has been chosen yet. OnSelectCharacter then derives one from list
    /// order, and FinishSelectingCharacter resets it afterwards.
    /// </summary>
    private SwipeDirection _swipeDirection = SwipeDirection.None;
    /// <summary>
    /// Sub panel that was active when this panel last began closing. It is exposed read-only
    /// through CacheSubPanelType.
    /// </summary>
    private CharacterSubPanelType _cacheSubPanelType;
    public CharacterSubPanelType CacheSubPanelType { get { return _cacheSubPanelType; } }

    /// <summary>
    /// Looks up the Character object for the id currently stored in MainPlayer.CurCharacter.
    /// </summary>
    private Character CurCharacter
    {
        get
        {
            MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
            return mainPlayer.GetCharacterById(mainPlayer.CurCharacter);
        }
    }

    private void Awake()
    {
        // If any required binding is missing, setup stops here. No events are subscribed and
        // _openClosePanel stays null, which OnDestroy checks for. characterTitle is optional and
        // checked where it is used.
        if (playerPortrait == null || nameLabel == null || characterType == null || characterProperty == null || toggleRoot == null
            || characterUpgrade == null || equipStrengthen == null || soulWheel == null || imgCharacter == null || characterFriendShip == null
            || lockCharacter == null || defaultOpenToggle == null || upgradeToggle == null || soulAbilityToggle == null || equipStrengthToggle == null
            || friendshipToggle == null || soulAbilitySpr == null || unLockEffectPlay == null || lockCharacterInfo == null
            || equipStrengthSprite == null || characterGrowthLevel == null || characterGrowthLevelToggle == null || moveRoot == null
            || growthLevelStars == null || imgRestrain == null || moveLeft == null || moveRight == null || staticBloodToggle == null || staticBloodSpr == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterPanelMgr bind error!");
            return;
        }

        _curPlayerPortrait = playerPortrait;
        _curPlayerProtraitWidget = playerPortrait.GetComponent<UIWidget>();
        Transform transform = _curPlayerProtraitWidget.transform;
        // All three slots copy the portrait's starting local position. Only x differs between
        // them.
        _nextPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        _prevPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        _nextPos.x += _curPlayerProtraitWidget.width - spaceX;
        _prevPos.x -= _curPlayerProtraitWidget.width - spaceX;
        _curPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        // A clone of the portrait acts as the second slide partner. It gets the same parent and
        // rotation, starts at the right slot and is fully transparent.
        _nextPlayerPortrait = GameObject.Instantiate(playerPortrait, Vector3.zero, Quaternion.identity) as PortraitController;
        _nextPlayerPortraitWidget = _nextPlayerPortrait.GetComponent<UIWidget>();
        Transform tempTransform = _nextPlayerPortraitWidget.transform;
        tempTransform.parent = transform.parent;
        tempTransform.localPosition = _nextPos;
        tempTransform.localScale = Vector3.one;
        tempTransform.localRotation = transform.localRotation;
        _nextPlayerPortraitWidget.alpha = 0f;

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Opening and closing this panel drive the whole refresh and cache cycle. See
        // OnPanelStartOpen and OnPanelStartClose.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
        gameManager.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;

        // Every sub panel toggle reports both on and off changes. The handlers read
        // UIToggle.current to tell which.
        EventDelegate.Add(upgradeToggle.onChange, ShowCharacterStageUp);
        EventDelegate.Add(soulAbilityToggle.onChange, ShowSoulAbility);
        EventDelegate.Add(equipStrengthToggle.onChange, ShowEquipStrengthen);
        EventDelegate.Add(friendshipToggle.onChange, ShowCharacterFriendShip);
        EventDelegate.Add(characterGrowthLevelToggle.onChange, ShowCharacterExceedGrowth);
        EventDelegate.Add(moveLeft.onClick, MoveLeft);
        EventDelegate.Add(moveRight.onClick, MoveRight);
        // When the row scroll tween ends, the arrow visibility is recomputed.
        EventDelegate.Add(moveRoot.onFinished, OnRollComplete);
        EventDelegate.Add(imgCharacter.onClick, OnCharacterClick);
        EventDelegate.Add(staticBloodToggle.onChange, ShowStaticBlood);
    }

    private void OnCharacterClick()
    {
        int cid = Singleton<GameManager>.Instance.MainPlayer.CurCharacter;
        Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterDataPanel, false, cid);
    }

    private void MoveLeft()
    {
        // Left arrow: plays the row tween in reverse.
        Move(false);
    }

    private void MoveRight()
    {
        Move(true);
    }

    private void Move(bool isToRight)
    {
        // Right arrow plays the tween forward and left plays it reverse. Both arrows hide until
        // OnRollComplete shows the correct one again.
        if (isToRight)
        {
            moveRoot.PlayForward();
        }
        else
        {
            moveRoot.PlayReverse();
        }
        moveLeft.gameObject.SetActive(false);
        moveRight.gameObject.SetActive(false);
    }

    private void OnRollComplete()
    {
        Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel);

        // Exact comparison with 0. OnPanelStartClose resets the row to exactly zero, so a freshly
        // opened panel starts at the left.
        bool isAtLeft = moveRoot.transform.localPosition.x == 0;
        MoveBtnState(isAtLeft);
    }

    private void MoveBtnState(bool isAtLeft)
    {
        // At the left, only the right arrow is shown, and the reverse at the right.
        moveLeft.gameObject.SetActive(!isAtLeft);
        moveRight.gameObject.SetActive(isAtLeft);
    }

    private void OnDestroy()
    {
        // Unsubscribes only if Awake got past its binding check. The GameManager singleton may
        // already be gone during shutdown.
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
            gameManager.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }
        if (_unLockDelayTimer != null)
        {
            _unLockDelayTimer.Cancel();
            _unLockDelayTimer = null;
        }
    }

    private void OnSystemUnlockStateChanged(SystemType systemType, bool isUnlcok, int offset)
    {
        // Ignored while the panel is closed, because OnPanelStartOpen refreshes all four buttons
        // anyway.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        switch (systemType)
        {
            case SystemType.Equip:
                UpdateEquipStrengthToggle();
                break;
            case SystemType.SoulAbility:
                UpdateSoulAbilityToggle();
                break;
            case SystemType.ExceedGrowth:
                UpdateExceedGrowthToggle();
                break;
            case SystemType.StaticBlood:
                UpdateStaticBloodToggle();
                break;
            default:
                break;
        }
    }

    private void UpdateEquipStrengthToggle()
    {
        bool isUnlock = Singleton<GameManager>.Instance.Equipment.IsStrengthenOpen;
        // A locked system keeps its button visible but disables the UIToggle component, so clicks
        // do nothing. The sprite is greyed with the desaturate material, and a null material
        // restores the default look.
        equipStrengthToggle.enabled = isUnlock;
        equipStrengthSprite.CustomMaterial = isUnlock ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
    }

    private void UpdateSoulAbilityToggle()
    {
        bool isUnlock = Singleton<GameManager>.Instance.SoulAbilityMgr.IsSoulAbilityOpen;
        soulAbilityToggle.enabled = isUnlock;
        soulAbilitySpr.CustomMaterial = isUnlock ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
    }

    private void UpdateExceedGrowthToggle()
    {
        bool isUnlock = Singleton<GameManager>.Instance.ExceedGrowthMgr.IsSystemOpend;
        characterGrowthLevelToggle.enabled = isUnlock;
        growthLevelSpr.CustomMaterial = isUnlock ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
    }

    private void UpdateStaticBloodToggle()
    {
        bool isUnlock = Singleton<GameManager>.Instance.StaticBloodMgr.IsSystemOpend;
        // Unlike the other systems, a locked static blood button is hidden entirely. The
        // decorations and grid are then repositioned so the row has no gap.
        staticBloodToggle.gameObject.SetActive(isUnlock);
        if (isUnlock)
        {
            sprite1.localPosition = sprite1MoveTo;
            sprite2.localPosition = sprite2MoveTo;
        }
        else
        {
            sprite1.localPosition = sprite1From;
            sprite2.localPosition = sprite2From;
        }
        lowerButtonGrid.Reposition();
        staticBloodToggle.enabled = isUnlock;
        staticBloodSpr.CustomMaterial = isUnlock ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Only a player level change matters here, since the name label includes the player level.
        // It uses the same format string and arguments as OnSelectCharacter.
        if (type == PlayerAttributeType.PlayerLevel && _openClosePanel.IsOpened)
        {
            MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
            CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(mainPlayer.CurCharacter);
            nameLabel.text = string.Format(LanUtil.GetLanStr(2450), LanUtil.GetLanStr(characterConfig.Name), mainPlayer.PlayerInfo.PlayerLevel);
        }
    }

    /// <summary>
    /// 角色状态改变，检查当前选中角色是否是解锁
    /// </summary>
    /// <param name="character"></param>
    /// <param name="updateType"></param>
    private void OnCharacterInfoChanged(Character character, CharacterChangedType updateType)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // An unlock waits for the effect to finish before refreshing. Any other change refreshes
        // at once.
        if (updateType == CharacterChangedType.Unlock)
        {
            ShowUnlockEffect();
        }
        else
        {
            OnSelectCharacter();
        }
    }

    private void ShowUnlockEffect()
    {
        unLockEffectPlay.ForcePlayEffect();
        // Cancels any earlier pending timer so repeated unlocks do not stack callbacks.
        if (_unLockDelayTimer != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_unLockDelayTimer);
            _unLockDelayTimer = null;
        }
        // GuideBlock stays open for unLockPlayDelay in unscaled time, so it also runs while the
        // game is paused. OnFinishUnlockEffect then closes it.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GuideBlock);
        _unLockDelayTimer = Singleton<TimerEventMgr>.Instance.Add(unLockPlayDelay, OnFinishUnlockEffect, TimeType.Unscaled);
    }

    private void OnFinishUnlockEffect()
    {
        if (_unLockDelayTimer != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_unLockDelayTimer);
            _unLockDelayTimer = null;
        }
        Singleton<UIManager>.Instance.ClosePanel(PanelType.GuideBlock);
        // After an unlock, the view returns to the default sub panel before it refreshes.
        _curToggle = defaultOpenToggle;
        _curToggle.value = true;
        OnSelectCharacter();
    }

    private void HideUnlockEffect()
    {
        // Called on open so an effect or timer left over from a previous session does not carry
        // on.
        unLockEffectPlay.StopEffect();
        if (_unLockDelayTimer != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_unLockDelayTimer);
            _unLockDelayTimer = null;
        }
    }

    /// <summary>
    /// 打开主页面窗口
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Without a valid parameter, the character in use for the mission is shown.
        int id = gameManager.Mission.FightingCharacter;
        if (param != null)
        {
            // The parameter packs the character id and sub panel as characterId * 1000 + subPanel.
            // For example, 12003 means character 12 with sub panel 3 (FriendShip). If character 12
            // is not owned, both the id and sub panel fall back to their defaults.
            int subType = (int)param;
            int characterId = subType / 1000;

            CharacterSubPanelType sub = CharacterSubPanelType.CharacterStageUp;
            if (gameManager.MainPlayer.FindCharacterById(characterId) != null)
            {
                sub = (CharacterSubPanelType)(subType % 1000);
                id = characterId;
            }
            else if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid characterPanel param:{0}", param));
            }

            SetCurToggle(sub);
        }
        else
        {
            _curToggle = defaultOpenToggle;
            _curToggle.value = true;
        }

        // CurCharacter must be set before OnSelectCharacter, which reads it. The sub panel chosen
        // above is only opened there, through OpenOrCloseTogglePanel.
        gameManager.MainPlayer.CurCharacter = id;
        var selectMgr = gameManager.SelectCharacterMgr;
        // The ShowAllHideUsedLimit show type set here is what OnSelectCharacter(int, SelectState)
        // checks for, so selections from other users of the shared selector are ignored.
        selectMgr.Init(SelectCharacterShowType.ShowAllHideUsedLimit, id, selectMgr.DefaultFilterList, false, true,
                       3); //目前需求是也可以选择友情系统开启的英雄，故设置为true
        selectCharacterPanel.OpenPanel();

        OnSelectCharacter();
        UpdateEquipStrengthToggle();
        UpdateSoulAbilityToggle();
        UpdateExceedGrowthToggle();
        UpdateStaticBloodToggle();
        HideUnlockEffect();
        // The row scroll position is reset on close, so the arrows start in the left state.
        MoveBtnState(true);
    }

    private void OnPanelStartClose()
    {
        SaveCacheSubPanelType();
        // Moves the button row back to its leftmost position for the next open.
        moveRoot.transform.localPosition = Vector3.zero;
    }

    private void SaveCacheSubPanelType()
    {
        // Inverse of SetCurToggle. Anything unrecognised is stored as CharacterStageUp.
        if (_curToggle == upgradeToggle)
        {
            _cacheSubPanelType = CharacterSubPanelType.CharacterStageUp;
        }
        else if (_curToggle == equipStrengthToggle)
        {
            _cacheSubPanelType = CharacterSubPanelType.EquipStrengthen;
        }
        else if (_curToggle == soulAbilityToggle)
        {
            _cacheSubPanelType = CharacterSubPanelType.SoulAbility;
        }
        else if (_curToggle == friendshipToggle)
        {
            _cacheSubPanelType = CharacterSubPanelType.FriendShip;
        }
        else if (_curToggle == characterGrowthLevelToggle)
        {
            _cacheSubPanelType = CharacterSubPanelType.ExceedGrowth;
        }
        else if (_curToggle == staticBloodToggle)
        {
            _cacheSubPanelType = CharacterSubPanelType.StaticBlood;
        }
        else
        {
            _cacheSubPanelType = CharacterSubPanelType.CharacterStageUp;
        }
    }

    private void SetCurToggle(CharacterSubPanelType type)
    {
        // Maps a sub panel type to its toggle. Values outside the enum, such as 7 from an encoded
        // parameter, fall back to the upgrade toggle.
        switch (type)
        {
            case CharacterSubPanelType.CharacterStageUp:
                _curToggle = upgradeToggle;
                break;
            case CharacterSubPanelType.EquipStrengthen:
                _curToggle = equipStrengthToggle;
                break;
            case CharacterSubPanelType.SoulAbility:
                _curToggle = soulAbilityToggle;
                break;
            case CharacterSubPanelType.FriendShip:
                _curToggle = friendshipToggle;
                break;
            case CharacterSubPanelType.ExceedGrowth:
                _curToggle = characterGrowthLevelToggle;
                break;
            case CharacterSubPanelType.StaticBlood:
                _curToggle = staticBloodToggle;
                break;
            default:
                _curToggle = upgradeToggle;
                break;
        }
        // Turning the toggle on lets NGUI's toggle group switch the others off.
        _curToggle.value = true;
    }

    private void OnSwipe(SwipeDirection swipeDirection)
    {
        // Only horizontal swipes change the character.
        if (swipeDirection != SwipeDirection.Left && swipeDirection != SwipeDirection.Right)
        {
            return;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        SelectCharacterMgr selectMgr = gameManager.SelectCharacterMgr;
        // A left swipe requests the next character in the selector's order, and a right swipe the
        // previous one. If that is the current character, for example at an end of the list,
        // nothing happens.
        int char_id = selectMgr.GetNextCharacter(swipeDirection == SwipeDirection.Left);
        if (char_id == gameManager.MainPlayer.CurCharacter)
            return;

        // Storing the direction first keeps OnSelectCharacter from deriving its own. -1 from
        // Selected means nothing is selected yet.
        _swipeDirection = swipeDirection;
        int prev_id = selectMgr.Selected;
        if (prev_id != -1)
            selectMgr.UnselectCharacter(prev_id);
        selectMgr.SelectCharacter(char_id);
    }

    private void OnSelectCharacter(int charId, SelectState state)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        SelectCharacterMgr selectMgr = gameManager.SelectCharacterMgr;
        // Reacts only while open, only to the selector as set up by this panel, and only to Select
        // and not Unselect events.
        if (!_openClosePanel.IsOpened || selectMgr.ShowType != SelectCharacterShowType.ShowAllHideUsedLimit || state != SelectState.Select)
            return;

        MainPlayer mainPlayer = gameManager.MainPlayer;
        if (charId == mainPlayer.CurCharacter)
            return;

        if (_swipeDirection == SwipeDirection.None)
        {
            // 角色头像轮播为自动触发
            int curIndex = selectMgr.GetCharacterIndex(mainPlayer.CurCharacter);
            int nextIndex = selectMgr.GetCharacterIndex(charId);
            // For taps, the direction follows list order. Picking a character later in the list
            // slides the portraits left, like a left swipe.
            _swipeDirection = nextIndex > curIndex ? SwipeDirection.Left : SwipeDirection.Right;
        }

        StartSelectingCharacter(charId);
    }

    /// <summary>
    /// 打开或关闭子面板
    /// </summary>
    /// <param name="isOpen">是否打开</param>
    private void OpenOrCloseTogglePanel(bool isOpen)
    {
        // _curToggle decides which sub panel follows the character. It is opened for the current
        // character id or closed.
        OpenClosePanel tempPanel = null;
        if (_curToggle == upgradeToggle)
        {
            tempPanel = characterUpgrade;
        }
        else if (_curToggle == equipStrengthToggle)
        {
            tempPanel = equipStrengthen;
        }
        else if (_curToggle == soulAbilityToggle)
        {
            tempPanel = soulWheel;
        }
        else if (_curToggle == friendshipToggle)
        {
            tempPanel = characterFriendShip;
        }
        else if (_curToggle == characterGrowthLevelToggle)
        {
            tempPanel = characterGrowthLevel;
        }
        else if (_curToggle == staticBloodToggle)
        {
            tempPanel = staticBlood;
        }

        if (isOpen)
        {
            MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
            var charId = mainPlayer.CurCharacter;
            tempPanel.Open(false, charId);
        }
        else
        {
            tempPanel.Close(false);
        }
    }

    private void OnSelectCharacter()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        MainPlayer mainPlayer = gameManager.MainPlayer;
        int charId = mainPlayer.CurCharacter;
        Character character = mainPlayer.GetCharacterById(charId);

        // A locked character gets the two lock panels, and the property panel, sub panel and
        // toggle row are hidden. An unlocked one gets the reverse.
        if (!character.IsUnlocked)
        {
            lockCharacter.Open(false, charId);
            lockCharacterInfo.Open(false, charId);
            characterProperty.Close(false);
            OpenOrCloseTogglePanel(false);
            toggleRoot.SetActive(false);
        }
        else
        {
            toggleRoot.SetActive(true);
            lockCharacter.Close(false);
            lockCharacterInfo.Close(false);
            characterProperty.Open(false, charId);
            OpenOrCloseTogglePanel(true);
        }
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        CharacterConfig characterConfig = configManager.Character.GetConfigById(charId);

        // Reuses a shared StringBuilder, so it must be cleared first and converted to a string
        // before anything else uses it.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        nameLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2450), LanUtil.GetLanStr(characterConfig.Name), mainPlayer.PlayerInfo.PlayerLevel).ToString();
        // Locked characters show a greyed (desaturated) portrait at their current stage.
        _curPlayerPortrait.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None,
                                       characterConfig.ResourceId, character.Stage, isDesaturate: !character.IsUnlocked);

        characterType.UpdateCharacterTypeInfo(charId);
        if (characterTitle != null)
        {
            // A TitleID of 0 means there is no title, so the label is hidden.
            if (characterConfig.TitleID != 0)
            {
                characterTitle.gameObject.SetActive(true);
                characterTitle.text = LanUtil.GetLanStr(characterConfig.TitleID);
            }
            else
            {
                characterTitle.gameObject.SetActive(false);
            }
        }

        growthLevelStars.SetGrowthLevelStar(character.GrowthLevel);
        UpdateImgRestrain(charId);
    }

    private void StartSelectingCharacter(int charId)
    {
        // Only the hidden portrait and the tweens are touched here. The rest of the display still
        // shows the old character until FinishSelectingCharacter.
        _tempCharacterId = charId;

        Character nextCharacter = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        CharacterConfig nextCharacterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        _nextPlayerPortrait.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, 
            nextCharacterConfig.ResourceId, nextCharacter.Stage, isDesaturate: !nextCharacter.IsUnlocked);

        // Left: the current portrait leaves toward _prevPos and the new one comes in from
        // _nextPos. Right mirrors this.
        bool isLeft = _swipeDirection == SwipeDirection.Left;

        // Snapping back to _curPos and alpha 1 first makes an interrupted slide restart from a
        // consistent state.
        _curPlayerProtraitWidget.transform.localPosition = _curPos;
        _tweenCurPos = TweenPosition.Begin(_curPlayerProtraitWidget.gameObject, tweenTime, isLeft ? _prevPos : _nextPos);
        _tweenCurPos.method = UITweener.Method.EaseOut;
        _curPlayerProtraitWidget.alpha = 1f;
        _tweenCurAlpha = TweenAlpha.Begin(_curPlayerProtraitWidget.gameObject, tweenTime, 0f);
        _tweenCurPos.Play(true);
        _tweenCurAlpha.Play(true);

        _nextPlayerPortraitWidget.transform.localPosition = isLeft ? _nextPos : _prevPos;
        _tweenNextPos = TweenPosition.Begin(_nextPlayerPortraitWidget.gameObject, tweenTime, _curPos);
        _tweenNextPos.method = UITweener.Method.EaseIn;
        _nextPlayerPortraitWidget.alpha = 0f;
        _tweenNextAlpha = TweenAlpha.Begin(_nextPlayerPortraitWidget.gameObject, tweenTime, 1f);
        // Registered one-shot, so it fires once and is removed. A new slide adds a fresh callback
        // and they do not pile up.
        EventDelegate.Add(_tweenNextPos.onFinished, FinishSelectingCharacter, true);
        _tweenNextPos.Play(true);
        _tweenNextAlpha.Play(true);
    }

    private void FinishSelectingCharacter()
    {
        // Swaps the references so the portrait now at _curPos becomes the current one. The other
        // portrait, already faded out, is parked at the entry slot matching the last direction.
        var tempPlayerPortrait = _curPlayerPortrait;
        _curPlayerPortrait = _nextPlayerPortrait;
        _nextPlayerPortrait = tempPlayerPortrait;
        var tempPlayerProtraitWidget = _curPlayerProtraitWidget;
        _curPlayerProtraitWidget = _nextPlayerPortraitWidget;
        _nextPlayerPortraitWidget = tempPlayerProtraitWidget;

        bool isLeft = _swipeDirection == SwipeDirection.Left;
        _nextPlayerPortraitWidget.transform.localPosition = isLeft ? _nextPos : _prevPos;

        // Only now does the selection take effect. OnSelectCharacter reads CurCharacter, so this
        // assignment must come first.
        Singleton<GameManager>.Instance.MainPlayer.CurCharacter = _tempCharacterId;
        OnSelectCharacter();
        _tempCharacterId = 0;
        // Cleared so the next tap-based selection works out its own direction.
        _swipeDirection = SwipeDirection.None;
    }

    private void ShowCharacterStageUp()
    {
        // Toggle changes are ignored while closed or when the character is locked, so _curToggle
        // keeps its last value in those cases.
        if (!_openClosePanel.IsOpened)
            return;

        Character character = CurCharacter;
        if (!character.IsUnlocked)
            return;

        // When a grouped toggle switches, the old one fires with value false and closes its panel,
        // and the new one fires with true and opens its panel.
        if (UIToggle.current.value)
        {
            _curToggle = UIToggle.current;
            characterUpgrade.Open(false, character.Info.CharId);
        }
        else
        {
            characterUpgrade.Close(false);
        }
    }

    /// <summary>
    /// Same pattern as ShowCharacterStageUp, for the equipment strengthen panel.
    /// </summary>
    private void ShowEquipStrengthen()
    {
        if (!_openClosePanel.IsOpened)
            return;

        Character character = CurCharacter;
        if (!character.IsUnlocked)
            return;

        if (UIToggle.current.value)
        {
            _curToggle = UIToggle.current;
            equipStrengthen.Open(false, character.Info.CharId);
        }
        else
        {
            equipStrengthen.Close(false);
        }
    }

    /// <summary>
    /// Same pattern as ShowCharacterStageUp, for the soul wheel panel.
    /// </summary>
    private void ShowSoulAbility()
    {
        if (!_openClosePanel.IsOpened)
            return;

        Character character = CurCharacter;
        if (!character.IsUnlocked)
            return;

        if (UIToggle.current.value)
        {
            _curToggle = UIToggle.current;
            soulWheel.Open(false, character.Info.CharId);
        }
        else
        {
            soulWheel.Close(false);
        }
    }

    /// <summary>
    /// Same pattern as ShowCharacterStageUp, for the friendship panel.
    /// </summary>
    private void ShowCharacterFriendShip()
    {
        if (!_openClosePanel.IsOpened)
            return;

        Character character = CurCharacter;
        if (!character.IsUnlocked)
            return;

        if (UIToggle.current.value)
        {
            _curToggle = UIToggle.current;
            characterFriendShip.Open(false, character.Info.CharId);
        }
        else
        {
            characterFriendShip.Close(false);
        }
    }

    /// <summary>
    /// Same pattern as ShowCharacterStageUp, for the growth level panel.
    /// </summary>
    private void ShowCharacterExceedGrowth()
    {
        if (!_openClosePanel.IsOpened)
            return;

        Character character = CurCharacter;
        if (!character.IsUnlocked)
            return;

        if (UIToggle.current.value)
        {
            _curToggle = UIToggle.current;
            characterGrowthLevel.Open(false, character.Info.CharId);
        }
        else
        {
            characterGrowthLevel.Close(false);
        }
    }

    /// <summary>
    /// Same pattern as ShowCharacterStageUp, for the static blood panel.
    /// </summary>
    private void ShowStaticBlood()
    {
        if (!_openClosePanel.IsOpened)
            return;

        Character character = CurCharacter;
        if (!character.IsUnlocked)
            return;

        if (UIToggle.current.value)
        {
            _curToggle = UIToggle.current;
            staticBlood.Open(false, character.Info.CharId);
        }
        else
        {
            staticBlood.Close(false);
        }
    }

    /// <summary>
    /// 解锁当前选中角色
    /// </summary>
    public void UnLockCharacter()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        int charId = mainPlayer.CurCharacter;
        // Unlocks only when MainPlayer allows it. Otherwise the call does nothing.
        if(mainPlayer.CanUnLockCharacter(charId))
        {
            mainPlayer.UnLockCharacter(charId);
        }
    }

    public void OnOpenMainPanel()
    {
        // Closes this panel through the scene's UI manager, if that manager exists in the current
        // scene.
        MainSceneUIManager mainSceneUIManagerInstance = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManagerInstance != null)
        {
            mainSceneUIManagerInstance.ClosePanel(PanelType.CharacterPanel);
        }
    }

    /// <summary>
    /// 打开选人界面
    /// </summary>
    public void OnBrowseCharacter()
    {
    }

    public void OnShowUpdateEquipPanel()
    {
        // Hands off to the standalone equipment panel for the current character, then closes this
        // panel. That triggers OnPanelStartClose, which caches the sub panel.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.EquipEnhancePanel, false, CurCharacter.Info.CharId);
        _openClosePanel.Close(false);
    }

    private void UpdateImgRestrain(int charId)
    {
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        CharacterConfig characterConfig = configManager.Character.GetConfigById(charId);
        int restrain = characterConfig.Restrain;
        // Chain from the character's Restrain config value to an icon id, then to an atlas and
        // sprite. If no resource is found, the previous icon stays.
        int iconId = configManager.IconConfig.GetIconId(IconSystemId.Restrain, restrain);
        ResourceConfig iconResourceConifg = null;
        var iconResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out iconResourceConifg);
        if (iconResource != null)
        {
            imgRestrain.atlas = iconResourceConifg.IconAtlas;
            imgRestrain.spriteName = iconResource.iconSprite;
        }
    }

    /// <summary>
    /// The numeric values matter because OnPanelStartOpen casts the remainder of its parameter
    /// divided by 1000 to this enum. For example, 5 means StaticBlood.
    /// </summary>
    public enum CharacterSubPanelType
    {
        CharacterStageUp = 0,
        EquipStrengthen = 1,
        SoulAbility = 2,
        FriendShip = 3,
        ExceedGrowth = 4,
        StaticBlood = 5,
    }

    public void SetFrontPanelSortOrder()
    {
    }

    public void ResetFrontPanelSortOrder()
    {
    }
}
