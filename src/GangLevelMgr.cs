/*
 * Tracks the gang's current level by matching the gang's experience against the level config
 * table, and caches the privileges that level grants. Init finds the top level and subscribes to
 * the gang manager; a detail change forces a full refresh, while an attribute change refreshes
 * only for experience. When the level changes, the privilege cache is rebuilt and
 * OnGangLevelChangeEvent is raised. Other methods answer experience and privilege queries from the
 * config table, either for the cached level or for any given level.
 */
using System.Collections.Generic;
using UnityEngine;

public class GangLevelMgr : GameSystem
{
	public event Callback OnGangLevelChangeEvent;

	private int _gangLevel;
	public int GangLevel
	{
		get { return this._gangLevel; }
	}

	private int _maxGangLevel;
	public int MaxGangLevel
	{
        get { return this._maxGangLevel; }
	}

    /// <summary>
    /// Privileges of the level last set by UpdateGangLevel, keyed by id; rebuilt only when that
    /// level is recomputed.
    /// </summary>
    private Dictionary<PrivilegeID, PrivilegeInfo> _curGangLevelPrivilegeDic = new Dictionary<PrivilegeID, PrivilegeInfo>();

    /// <summary>
    /// Shared placeholders returned on failed lookups, so callers always receive an object instead
    /// of null.
    /// </summary>
    private PrivilegeInfo _invalidPrivilegeInfo = new PrivilegeInfo();
    private Privilege _invalidPrivilege = new Privilege();

    #region 继承方法

    public override void Destroy ()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangDetailChangeEvent -= OnGangDetailChange;
            gameMgr.GangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
        }
    }

	/// <summary>
	/// The top level is the largest GangLevel in the table, so the table's order does not matter
	/// here.
	/// </summary>
	public override void Init ()
	{
        List<GangLevelConfig> gangLevelConfigList = ConfigManager.Instance.GangLevelConfig.GetConfigList();
        for (int i = 0; i < gangLevelConfigList.Count; ++i )
        {
            _maxGangLevel = Mathf.Max(gangLevelConfigList[i].GangLevel, _maxGangLevel);
        }

        GangManager gangMgr = GameManager.Instance.GangMgr;
        gangMgr.OnGangDetailChangeEvent += OnGangDetailChange;
        gangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;
	}

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Only the initial login resets the level; later logins keep it until the next detail or
        // experience update.
        _gangLevel = 0;
    }

    #endregion

    #region 事件处理

    private void OnGangDetailChange()
    {
        UpdateGangLevel(true);
    }

    /// <summary>
    /// Other attribute changes are ignored because only experience can move the level.
    /// </summary>
    private void OnGangAttributeChange(GangAttribute type)
    {
        if (type != GangAttribute.GangExp)
        {
            return;
        }

        UpdateGangLevel();
    }

    /// <summary>
    /// 更新门派等级
    /// </summary>
    /// <param name="isInit"></param>
    private void UpdateGangLevel(bool isInit = false)
    {
        int curGangExp = GameManager.Instance.GangMgr.GangDetail.GangExp;
        if (curGangExp < 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Invalid gang exp " + curGangExp);
            }
            curGangExp = 0;
        }

        // The scan assumes configs are sorted by ascending GangLevelExp: it keeps the last entry
        // whose threshold is reached and stops at the first one above. With thresholds 0, 100, 300
        // and 150 exp, it keeps the 100 entry and stops at 300.
        List<GangLevelConfig> gangLevelConfigList = ConfigManager.Instance.GangLevelConfig.GetConfigList();
        GangLevelConfig gangLevelConfig = null;

        for (int i = 0; i < gangLevelConfigList.Count; i++)
        {
            GangLevelConfig item = gangLevelConfigList[i];
            if (item.GangLevelExp <= curGangExp)
            {
                gangLevelConfig = item;
            }
            else
            {
                break;
            }
        }

        // isInit forces the rebuild and the event even when the level is unchanged, as happens
        // after a detail change.
        if (isInit || this._gangLevel != gangLevelConfig.GangLevel)
        {
            this._gangLevel = gangLevelConfig.GangLevel;

            this._curGangLevelPrivilegeDic.Clear();
            for (int i = 0; i < gangLevelConfig.GangLevelPower.Length; i++)
            {
                PrivilegeInfo info = new PrivilegeInfo(gangLevelConfig.GangLevelPower[i]);
                // Each power in a level must have a distinct Id, because Dictionary.Add throws on
                // a duplicate key.
                this._curGangLevelPrivilegeDic.Add(info.Id, info);
            }

            if (this.OnGangLevelChangeEvent != null)
            {
                this.OnGangLevelChangeEvent();
            }
        }
    }

    #endregion

    /// <summary>
    /// 根据当前门派等级获取特权
    /// </summary>
    /// <param name="privilegeID"></param>
    /// <returns></returns>
    public PrivilegeInfo GetGangLevelPrivilegeInfo(PrivilegeID privilegeID)
    {
        PrivilegeInfo info;
        if (_curGangLevelPrivilegeDic.TryGetValue(privilegeID, out info))
        {
            return info;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to Gang Level Privilege info {0}!", privilegeID));
        }
        return _invalidPrivilegeInfo;
    }

    /// <summary>
    /// 获取升级所需经验
    /// </summary>
    /// <returns></returns>
    public int GetRequireExpToUpgrade(int formLv, int toLv)
    {
        ConfigManager confMgr = ConfigManager.Instance;
        GangLevelConfig fromLvInfo = confMgr.GangLevelConfig.GetConfigById(formLv);
        GangLevelConfig toLvInfo = confMgr.GangLevelConfig.GetConfigById(toLv);
        // Difference of the two level thresholds; with thresholds 100 and 300, going from the
        // first to the second needs 200.
        return toLvInfo.GangLevelExp - fromLvInfo.GangLevelExp;
    }

    /// <summary>
    /// 当前门派经验余额
    /// </summary>
    /// <returns></returns>
    public int GetCurExpBalance()
    {
        GangLevelConfig gangLevelInfo = ConfigManager.Instance.GangLevelConfig.GetConfigById(this._gangLevel); 
        int gangExp = GameManager.Instance.GangMgr.GangDetail.GangExp;
        // Raw experience minus the current level's threshold, taken without the clamp
        // UpdateGangLevel applies. For example, 150 exp at a level starting at 100 gives 50.
        return gangExp - gangLevelInfo.GangLevelExp;
    }

    /// <summary>
    /// 是不是满级
    /// </summary>
    /// <returns></returns>
    public bool IsMaxLevel()
    {
        return this._gangLevel == this._maxGangLevel;
    }

    public int GetMaxGangMemberNum(int gangLevel)
    {
        return this.GetPrivilegeConfig(gangLevel, PrivilegeID.MaxGangMemberNum).value;
    }

    /// <summary>
    /// Reads the config table directly rather than the cache, so it works for any level, not just
    /// the current one. It returns the shared placeholder when the level or the id is not found.
    /// </summary>
    private Privilege GetPrivilegeConfig(int gangLevel, PrivilegeID privilegeId)
    {
        GangLevelConfig curLevelGangInfo = ConfigManager.Instance.GangLevelConfig.GetConfigById(gangLevel);
        if (curLevelGangInfo == null)
        {
            return this._invalidPrivilege;
        }

        for (int i = 0; i < curLevelGangInfo.GangLevelPower.Length; i++)
        {
            Privilege item = curLevelGangInfo.GangLevelPower[i];
            if (item.id == (int)privilegeId)
            {
                return item;
            }
        }
        return this._invalidPrivilege;
    }
}
