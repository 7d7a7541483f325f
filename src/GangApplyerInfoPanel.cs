/*
 * Shows one gang applicant. UpdateInfo stores the player id and fills the head icon, the
 * name-with-level label and the fight power label. The refuse and accept buttons pass that id to
 * GangApplyerMgr.DealApplyer with false or true. Awake hides the detail button and wires no
 * handler to it.
 */
using System.Text;
using UnityEngine;

public class GangApplyerInfoPanel : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel playerNameAndLevel;
    public UILabel fightAbility;

    public UIButton refuseBtn;
    public UIButton acceptBtn;
    public UIButton viewDetailBtn;

    /// <summary>
    /// Set by UpdateInfo, so a button click before the first update sends 0.
    /// </summary>
    private long _playerID;

    void Awake()
	{
        if (headIcon == null ||
            playerNameAndLevel == null ||
            fightAbility == null ||
            refuseBtn == null ||
            acceptBtn == null ||
            viewDetailBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogError("Bind Error: bind objects can not be null.");
            return;
        }

        viewDetailBtn.gameObject.SetActive(false);
        EventDelegate.Add(refuseBtn.onClick, OnRefusedClick);
        EventDelegate.Add(acceptBtn.onClick, OnApprovedClick);
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr == null)
            return;
    }

    /// <summary>
    /// The parameter hides the _playerID field and is not read. The panel opens only when this
    /// GameObject is active itself, checked with activeSelf.
    /// </summary>
    private void OnResViewPlayerInfo(long _playerID)
    {
        if(!this.gameObject.activeSelf)
            return;

        Singleton<UIManager>.Instance.OpenPanel(PanelType.ViewPlayerInfoPanel);
    }

    private void OnRefusedClick()
    {
        GangApplyerMgr gameMgr = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr;
        gameMgr.DealApplyer(false, _playerID);
    }

    private void OnApprovedClick()
    {
        GangApplyerMgr gameMgr = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr;
        gameMgr.DealApplyer(true, _playerID);
    }

    private void OnViewDetailClick()
    {
    }


    public void UpdateInfo(GangApplyerInfo info)
    {
        _playerID = info.PlayerId;
        headIcon.UpdateHead(info.Character, info.StageLevel, info.GrowthLevel,true);

        // A shared builder is used, so it is cleared before each use, and each string is taken out
        // before the next Clear.
        StringBuilder builder = Global.defaultStringBuilder;
        builder.Clear();
        builder.Append(info.Name);
        builder.Append(string.Format(LanUtil.GetLanStr(4646), info.Level));

        playerNameAndLevel.text = builder.ToString();

        builder.Clear();
        builder.Append(string.Format(LanUtil.GetLanStr(4643), info.FightPower));
        fightAbility.text = builder.ToString();
    }
}
