/*
 * Shows what a locked character needs in order to unlock: the required piece item and count, a
 * lock marker while pieces are short, an unlock button enabled only at full progress, and the
 * skill descriptions. curCharId is set on open or on a Normal-mode selection of a locked
 * character. It filters the piece-count and character-info events so that only changes for that
 * character touch the view. An Unlock change event for that character hides the piece and lock
 * display and disables the button.
 */
using UnityEngine;

/// <summary>
/// Class for character info panel
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LockCharacterInfo : MonoBehaviour
{
    public ItemIconInfo pieceItem;          //角色所需碎片数量图标
    public UISprite lockStatus;             //锁定状态
    public UIButton unlockBtn;              //解锁按键
    public UISprite unlockBtnSp;            //解锁按键背景图标
    public System.Collections.Generic.List<SkillSimpleInfo> skillInfoList;

    OpenClosePanel openClosePanel;          //界面
    int curCharId;                          //当前角色ID

    void Awake()
    {
        if (pieceItem == null || 
            lockStatus == null ||
            unlockBtn == null ||
            unlockBtnSp == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("lock charcterInfo part has null ");
            // A missing reference ends Awake before the panel is looked up or any event is
            // subscribed, so none of the handlers below are registered.
            return;
        }
        openClosePanel = GetComponent<OpenClosePanel>();

        // The handler is wrapped in an explicit Callback<object>; removal with a fresh wrapper
        // still matches, because delegate removal compares the target and method.
        openClosePanel.OnOpenStartEvent += new Callback<object>(OnPanelStartOpen);  //界面打开时

        GameManager.Instance.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter; //当选择角色后
        GameManager.Instance.MainPlayer.OnCharacterPieceCountChangedEvent += UpdatePieceInfo;   //当角色碎片数量改变后
        GameManager.Instance.MainPlayer.OnCharacterInfoChangedEvent += UpdateNoticeInfo;        //当角色信息改变后

    }

    void OnDestroy()
    {

        if (openClosePanel != null)
        {
            openClosePanel.OnOpenStartEvent -= new Callback<object>( OnPanelStartOpen );
        }

        if(GameManager.Instance != null)
        {
            GameManager.Instance.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
            GameManager.Instance.MainPlayer.OnCharacterPieceCountChangedEvent -= UpdatePieceInfo;
            GameManager.Instance.MainPlayer.OnCharacterInfoChangedEvent -= UpdateNoticeInfo;
        }
    }

    //界面打开时
    void OnPanelStartOpen(object param)
    {
        if (param == null) return;

        curCharId = System.Convert.ToInt32(param);  //角色ID

        // curCharId is assigned first because UpdatePieceInfo ignores any id other than curCharId.
        UpdatePieceInfo( curCharId );   //刷新碎片数量图标和解锁按键

        UpdateSkillInfo();

    }

    void UpdateNoticeInfo(Character character, CharacterChangedType type)
    {
        // Fires for every character change, whether or not the panel is open; only an Unlock of
        // the current character alters the view.
        if ( character.Info.CharId != curCharId ) return;
        if( type != CharacterChangedType.Unlock ) return;
        pieceItem.gameObject.SetActive( false );
        lockStatus.gameObject.SetActive( false );
        unlockBtn.isEnabled = false;
    }

    void OnSelectCharacter(int charId, SelectState state)
    {
        if (openClosePanel.IsOpened == false) return;
        if (Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.Normal) return;
        if (state != SelectState.Select) return;

        curCharId = charId;
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById( charId );
        if (character.IsUnlocked == false)
        {
            UpdatePieceInfo(charId);
            UpdateSkillInfo();
        }
    }

    //刷新碎片数量图标和解锁按键
    public void UpdatePieceInfo(int charId)
    {
        // Piece-count events arrive for any character; this drops those that are not for the one
        // shown.
        if (curCharId != charId) return;

        CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);    //得到配置表中的角色
        if( cfg == null ) return;

        pieceItem.gameObject.SetActive( true );
        pieceItem.SetItemEx(cfg.PiecesId, cfg.PiecesCount, 0);  //角色碎片图标，解锁的碎片数量，角色碎片

        // At a percent of 0.6 the lock marker shows and the button is disabled with the
        // desaturated material; at 1.0 the marker hides and the button is enabled with its normal
        // material.
        float percent = MainPlayer.GetCollectedPiecesPercent(curCharId);    //得到碎片所占百分比
        lockStatus.gameObject.SetActive(percent < 1f);      //当碎片比例小于1.则 锁定状态 和 解锁按键 显示

        unlockBtn.isEnabled = percent >= 1f;
        unlockBtnSp.CustomMaterial = unlockBtn.isEnabled ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
    }

    //解锁角色
    public void UnLockCharacter()
    {
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        // The unlock request is only sent when MainPlayer reports that the character can be
        // unlocked.
        if (player.CanUnLockCharacter(curCharId) == true)
        {
            player.UnLockCharacter( curCharId );
        }
    }

    //刷新角色技能描述
    public void UpdateSkillInfo()
    {
        CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(curCharId);  //得到角色表角色
        for (int i = 0; i < skillInfoList.Count; ++i)
        {
            // Slots past the config's SkillDescription.Length are deactivated, e.g. four slots and
            // three descriptions leave the last slot hidden.
            if (i < cfg.SkillDescription.Length)
            {
                skillInfoList[i].gameObject.SetActive(true);
                skillInfoList[i].UpdateSkillInfo ( cfg.SkillDescription[i], curCharId );    //刷新该职业的技能描述
            }
            else
            {
                skillInfoList[i].gameObject.SetActive( false );
            }
        }
    }
}
