/*
 * Panel for upgrading one character's blood level. It shows the star state, the current stage, the
 * energy rows and the attribute values. Below the last level it also shows the materials needed
 * for the next upgrade and a level-up button. The character id arrives as the open parameter and
 * can change while the panel is open when an unlocked character is selected. OnInit redraws
 * everything from manager state and reruns on opening, on selection and on StaticBloodMgr info
 * changes; those handlers ignore events while the panel is closed.
 */
using UnityEngine;
using System;

public class StaticBloodPanel : MonoBehaviour {

    public OneTimeEffect levelUpEffect;

    public UIGrid starParent;
    public UISprite[] starLevel;        //代表星级的图标gameObject列表
    public UILabel stage;               //数据阶数
    public ItemIconInfo[] materialIcon; //强化当前阶数所需要的物品图标列表
    public UIButton levelUpBtn;
    public UIGrid materialGrid;         //强化所需物品的grid，用来调整材料布局
    public StaticBloodEnergyInfo stageEnergy;   //根据当前关卡的能量值
    public StaticBloodEnergyInfo actorCountEnergy;  //根据角色数量能转化的能量值

    public StaticBloodAttribute bloodAttribute;     //当前阶数的总提升能量值以及基础提升能量值

    public GameObject maxStageRoot;     //最大强化级数时
    public GameObject upgradeRoot;      //未达到最大级时

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Set before any OnInit runs; OnInit looks the character up by this id.
    /// </summary>
    private int _characterId;

    private void Awake()
    {
        if(levelUpEffect == null || starParent == null || starLevel == null || materialIcon == null  || levelUpBtn == null|| materialGrid == null || stageEnergy == null
            || actorCountEnergy == null || bloodAttribute == null || maxStageRoot == null || upgradeRoot == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("StaticBloodPanel component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;

        EventDelegate.Add(levelUpBtn.onClick, OnLevelUpClick);

        var gameMgr = Singleton<GameManager>.Instance;
        gameMgr.StaticBloodMgr.InfoChangedEvent += OnInfoChanged;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }

        // Handlers added in Awake are removed so the managers stop calling into a destroyed panel.
        // The null check skips this when no GameManager instance is returned.
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.StaticBloodMgr.InfoChangedEvent -= OnInfoChanged;
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // A null parameter yields id 0 through Convert.ToInt32, and a non-numeric one throws.
        _characterId = Convert.ToInt32(param);
        OnInit();
    }

    private void OnSelectCharacterChanged(int charId, SelectState state)
    {
        // The shown character switches only when the panel is open, the state is Select and the
        // character is unlocked.
        if (!_openClosePanel.IsOpened || state != SelectState.Select)
        {
            return;
        }

        //若该角色尚未解锁，则不处理
        if (!Singleton<GameManager>.Instance.MainPlayer.IsCharacterUnlocked(charId))
        {
            return;
        }

        _characterId = charId;
        OnInit();
    }

    private void OnPanelCloseStart()
    {
        // Stops a still-running level-up effect so it does not keep playing after the panel
        // closes.
        if (levelUpEffect.IsSpawned)
        {
            levelUpEffect.StopEffect();
        }
    }

    private void OnInfoChanged(StaticBloodMgr.ChangeType changeType, int charId)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        
        // A Breach change also plays the level-up effect before redrawing; other change types only
        // redraw.
        if (changeType == StaticBloodMgr.ChangeType.Breach)
        {
            levelUpEffect.ForcePlayEffect();
        }

        OnInit();
    }

    private void OnEnergyChanged()
    {
        if(!_openClosePanel.IsOpened)
        {
            return;
        }
        OnInit();
    }

    private void OnInit()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        //将当前角色强化信息（包括星级，阶数，消耗物品等）显示出来
        Character chara = gameMgr.MainPlayer.GetCharacterById(_characterId);
        int bloodId = chara.StaticBloodId;

        SetStarShowNum(bloodId);             //显示星级情况
        stageEnergy.SetData(StaticBloodEnergyInfo.EnergyType.Stage);            //显示关卡能量信息
        actorCountEnergy.SetData(StaticBloodEnergyInfo.EnergyType.ActorCount);  //显示角色数量能量信息
        bloodAttribute.SetData(bloodId);              //显示当前阶数的信息

        bool isMaxLevel = Singleton<ConfigManager>.Instance.StaticBloodConfig.IsLast(bloodId);      //是否达到最大级数
        maxStageRoot.SetActive(isMaxLevel);
        upgradeRoot.SetActive(!isMaxLevel);

        // Materials are refreshed only below the last level. At the last level upgradeRoot is
        // hidden, so the old icons there are not visible.
        if (!isMaxLevel)
        {
            // The button is enabled only when the check returns Success; any other result disables
            // it.
            bool canUpgrade = gameMgr.StaticBloodMgr.CanUpgradeStaticBlood(chara) == StaticBloodMgr.StaticBloodResult.Success; 
            SetMaterial(bloodId, canUpgrade);         //显示下一阶升级所需要的道具
        }

        stage.text = string.Format(LanUtil.GetLanStr(101557), StaticBloodConfigs.GetBloodStage(bloodId));
    }

    //根据当前角色的星级来显示星星状态
    private void SetStarShowNum(int staticBloodId)
    {
        StaticBloodMgr staticBloodMgr = Singleton<GameManager>.Instance.StaticBloodMgr;

        int maxStarNum = staticBloodMgr.GetMaxStarById(staticBloodId);       //当前阶数最大星级
        int curStarNum = StaticBloodConfigs.GetBloodStarNum(staticBloodId);

        Material grayMat = Singleton<UIManager>.Instance.DesaturateMaterial;

        int i = 0;
        for (; i < maxStarNum; ++i)
        {
            UISprite sprite = starLevel[i];
            // Stars with an index below curStarNum keep their own material and the rest get the
            // desaturating one. Example: with a maximum of 5 and a current count of 3, stars 0 to
            // 2 are lit, 3 and 4 are gray and the rest are hidden. maxStarNum must not exceed
            // starLevel.Length.
            sprite.CustomMaterial = i <= curStarNum - 1 ? null : grayMat;
            sprite.gameObject.SetActive(true);
        }
        // i continues from maxStarNum, so only stars past the level's maximum are hidden.
        for (; i < starLevel.Length; ++i)
        {
            starLevel[i].gameObject.SetActive(false);
        }

        starParent.Reposition();
    }

    private void SetMaterial(int staticBloodId, bool canUpgrade)
    {
        // All icons are hidden first, so a level that needs fewer materials than the previous one
        // leaves no old icons showing.
        for (int i = 0; i < materialIcon.Length; ++i )
        {
            materialIcon[i].gameObject.SetActive(false);
        }
        StaticBloodConfig config = StaticBloodMgr.GetStaticBloodConfig(staticBloodId);
        ItemNeed[] needItems = config.NeedItem;

        for (int i = 0; i < needItems.Length; ++i)
        {
            ItemNeed need = needItems[i];
            int itemCount = ItemUtil.GetItemCount(need.id);
            // NeedItem must not have more entries than materialIcon. Each icon shows the owned
            // count against the required count.
            var item = materialIcon[i];

            item.gameObject.SetActive(true);

            item.SetItem(need.id, itemCount, need.count, null, 0);
        }
        materialGrid.Reposition();
        levelUpBtn.isEnabled = canUpgrade;
    }

    private void OnLevelUpClick()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        var result = Singleton<GameManager>.Instance.StaticBloodMgr.OnLevelUpCommand(_characterId);
        // Only a missing-material result gets a tip here; every other result shows nothing.
        if (result == StaticBloodMgr.StaticBloodResult.NotMaterial)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4377), null);
        }
    }
}
