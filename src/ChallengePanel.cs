/*
 * Shows the result panel for a challenge. SetChallengePanel stores the damage, writes the rank and
 * progress, and opens the panel. When opening starts, both reward grids are hidden and the damage
 * text rolls up to the stored total. The reward grids come back only through SetFbReward and
 * SetKillReward, and ShowAvatar shows the portrait of the fighting character.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ChallengePanel : MonoBehaviour
{
    public TextRoll             damageTextRoll;
    public float                increaseDuration;
    public UILabel              rankLabel;
    public UILabel              progressLabel;
    public UISprite             progressBar;
    public RewardGridPanel      fbRewardGridPanel;
    public RewardGridPanel      killRewardGridPanel;
    public ButtonAreaPanel      buttonAreaPanel;             //死亡后按钮容器，可以控制显示的按钮
    public PortraitController   characters;                  //死亡时显示的帮战角色

    private OpenClosePanel      _selfOpenClosePanel;
    /// <summary>
    /// Written by SetChallengePanel and read when the open starts, so it has to be set before the
    /// panel opens.
    /// </summary>
    private int                 _totalDamage;

    public OpenClosePanel OpenClosePanel { get { return _selfOpenClosePanel; } }

    #region MonoBehaviour

    void Awake()
    {
        if (damageTextRoll == null
            || rankLabel == null
            || progressLabel == null
            || progressBar == null
            || fbRewardGridPanel == null
            || killRewardGridPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return ;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }
    }

    #endregion

    #region DELEGATE

    void OnOpenPanelStart(object param)
    {
        // Grids hidden here stay hidden unless SetFbReward or SetKillReward runs after this point.
        fbRewardGridPanel.gameObject.SetActive(false);
        killRewardGridPanel.gameObject.SetActive(false);

        damageTextRoll.UpdateAttibute(_totalDamage, LanUtil.GetLanStr(4683), increaseDuration, 0f);
    }
    #endregion

    /// <summary>
    /// 显示死亡时帮战的角色
    /// </summary>
    public void ShowAvatar()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        int charId = gm.GangActivityMgr.FightingCharacter;
        // Reads the stage of the character the gang activity reports as fighting, taken from the
        // main player's roster.
        int charStage = gm.MainPlayer.GetCharacterById(charId).Stage;

        characters.SetPortraitByCharacterId(charId, charStage, false);

        characters.gameObject.SetActive(true);
    }

    public void SetChallengePanel( int damage,int rank, float progress )
    {
        _totalDamage = damage;

        rankLabel.text = string.Format( LanUtil.GetLanStr(4718), rank );
        // The same value fills the bar and is formatted into the progress label.
        progressBar.fillAmount = progress;
        progressLabel.text = string.Format(LanUtil.GetLanStr(4717), progress);

        // Opening comes last so the open-start handler reads the damage stored above.
        _selfOpenClosePanel.OpenPanel();
    }

    public void SetFbReward( List<ItemInfo> list )
    {
        fbRewardGridPanel.gameObject.SetActive(true);
        fbRewardGridPanel.SetReward(list);
    }

    public void SetKillReward(List<ItemInfo> list)
    {
        killRewardGridPanel.gameObject.SetActive(true);
        killRewardGridPanel.SetReward(list);
    }
}
