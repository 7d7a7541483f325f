/*
 * Fills one entry of the character selection list from config, icon resources and the player's
 * data, and opens the attribute panel for that character when its button is clicked. RefreshUI
 * stores the id first, so the optional CharacterInfotip and the click handler refer to the same
 * character. The item starts in a locked look: desaturated portrait, progress bar and lock icon
 * shown. The player's Character then decides the final state: unlocked clears all of that, and
 * locked shows piece progress.
 */
using UnityEngine;

public class CharacterSelectItem : MonoBehaviour
{
    //角色按钮
    public UIButton btn;
    //角色背景图标
    public UISprite backSp;
    //角色头像图标
    public UISprite portraitSp;
    //角色等级图标
    public UISprite alphabetSp;
    //角色名
    public UILabel nameLbl;
    //碎片数图标
    public UISprite progressbarSp;
    //角色碎片
    public UILabel progressLbl;
    //角色锁定图标
    public UISprite unlockIcon;
    //角色属性界面
    public OpenClosePanel characterAttributeMainPanel;
    //角色选择面板
    public OpenClosePanel selectCharPanel;

    //弹出详情的脚本
    CharacterInfotip _infoTip;
    //角色ID
    int _charId;
    /// <summary>
    /// Id last passed to RefreshUI; 0 before the first refresh.
    /// </summary>
    public int CharId
    {
        get { return _charId; }
    }

    void Awake()
    {
        if (btn == null ||
            backSp == null ||
            portraitSp == null ||
            alphabetSp == null ||
            nameLbl == null ||
            progressbarSp == null ||
            unlockIcon == null ||
            characterAttributeMainPanel == null ||
            selectCharPanel == null ||
            progressLbl == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterSelectItem bind error");
        }
        // Optional component; when it is absent, the tooltip step in RefreshUI is skipped.
        _infoTip = GetComponent<CharacterInfotip>();
        BindEvent();
    }

    public void RefreshUI(int charId)
    {
        _charId = charId;
        //若存在，则让其显示文字
        if (_infoTip != null) 
        {
            _infoTip.CharacterId = _charId;
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        // cfg is dereferenced straight away, so charId must have an entry in the character config.
        CharacterConfig cfg = configMgr.Character.FindConfigById(_charId);    //找角色配置表中对应的角色

        ResourceConfig resourceCfg = null;

        //外发光背景
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterRoleGradeBigBack, cfg.RoleGrade, out resourceCfg);      
        // GetResource returns the entry and hands back its owning config through the out
        // parameter; a null entry leaves the sprite showing whatever it had before.
        if (resource != null)
        {
            backSp.atlas = resourceCfg.IconAtlas;
            backSp.spriteName = resource.iconSprite;
        }

        // 角色头像图标
        resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitHalf, cfg.Id, out resourceCfg);  
        if (resource != null)
        {
            portraitSp.atlas = resourceCfg.IconAtlas;
            portraitSp.spriteName = resource.iconSprite;
        }

        //角色品阶字母图标
        resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterRoleGradeIco, cfg.RoleGrade, out resourceCfg);
        if (resource != null)
        {
            alphabetSp.atlas = resourceCfg.IconAtlas;
            alphabetSp.spriteName = resource.iconSprite;
        }

        nameLbl.text = LanUtil.GetLanStr(cfg.Name);  //角色名

        // These defaults describe a locked character; the branches below override them for an
        // unlocked character and for a locked one.
        progressbarSp.gameObject.SetActive(true);   //碎片ICON
        unlockIcon.gameObject.SetActive(true);      //角色锁定图标
        progressLbl.gameObject.SetActive(false);    //碎片数量

        portraitSp.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;

        //找到角色实例
        Character characterInstance = Singleton<GameManager>.Instance.MainPlayer.FindCharacterById( _charId );    
        if (characterInstance != null)
        {
            //若角色还没解锁        
            if (!characterInstance.IsUnlocked) 
            {
                float percent = MainPlayer.GetCollectedPiecesPercent(_charId);
                progressbarSp.fillAmount = percent;
                // A percent of 0.7 fills 70% of the bar and keeps the lock icon hidden; at 1.0 or
                // above the bar is hidden and the lock icon shown.
                bool isFull = percent >= 1.0f;
                unlockIcon.gameObject.SetActive(isFull);        //碎片齐全则显示

                progressbarSp.gameObject.SetActive(!isFull);    //碎片不齐则显示碎片数量

                CharacterConfig charCfg = configMgr.Character.GetConfigById(_charId);   //得到角色配置表中的碎片ID和解锁数量
                if(charCfg != null)
                {
                    int pieceId = charCfg.PiecesId;
                    int amount = charCfg.PiecesCount;
                    // With a PiecesCount of 0, or no item info for the piece id, the count label
                    // stays hidden.
                    if (amount != 0)
                    {
                        ItemInfo itemInfo = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo( pieceId );  //得到角色碎片的道具
                        if (itemInfo != null)
                        {
                            // The localized format string receives the owned piece count and the
                            // required count, e.g. 7 and 10.
                            progressLbl.text = string.Format(LanUtil.GetLanStr(1004), itemInfo.ItemCount, amount);
                            progressLbl.gameObject.SetActive(true);
                        }
                    }
                }
            }
            else //角色解锁
            {
                progressbarSp.gameObject.SetActive(false);
                unlockIcon.gameObject.SetActive(false);
                portraitSp.CustomMaterial = null;
            }
        }
        else //不存在则0.则没有碎片
        {
            // No Character for this id: only the fill is zeroed, and the bar, lock icon and
            // desaturated portrait stay as the defaults set them.
            progressbarSp.fillAmount = 0;
        }
    }

    /// <summary>
    /// Passes this item's id as the open argument, which CharacterAttributeMainPanel unboxes as an
    /// int, then closes the selection list.
    /// </summary>
    void OnItemClick()
    {
        characterAttributeMainPanel.Open(false, _charId, null);
        selectCharPanel.Close(false);
    }

    void BindEvent()
    {
        // Registered once in Awake; the handler reads _charId at click time, so a reused item
        // opens whichever character it last showed.
        EventDelegate.Add(btn.onClick, OnItemClick);
    }
}
