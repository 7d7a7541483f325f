/*
 * Soul trial victory panel showing the trial character's portrait and a grid of reward items.
 * Rewards use a pool of icons that starts with the template and grows by cloning it to match the
 * longest list seen. ShowAvatar reads the character id from SoulTrialMgr and its stage from the
 * main player.
 */
using System.Collections.Generic;
using UnityEngine;
//幻境战斗胜利面板
[RequireComponent(typeof(OpenClosePanel))]
public class SoulTrialWinPanel : MonoBehaviour
{
    #region Unity Serialize Members
    public PortraitController characterPortrait;
    public ItemIconInfo templateItem;
    public UIGrid uiGrid;
    #endregion

    #region Private Members
    private OpenClosePanel _openClosePanel;
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    #endregion

    #region Unity Methods
    void Awake()
    {
        if (characterPortrait == null || templateItem == null || uiGrid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulTrialWinPanel bind error");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The list is recreated here so the template is always its only starting entry.
        _rewardList = new List<ItemIconInfo>();
        _rewardList.Add(templateItem);
    }
    #endregion
    #region Public Properties
    public OpenClosePanel OpenClosePanel
    {
        get
        {
            return _openClosePanel;
        }
    }
    #endregion

    #region Public Methods
    public void ShowAvatar()
    {
        GameManager gameMgr = GameManager.Instance;
        int playerId = gameMgr.SoulTrialMgr.CurSoulTrialCharacterId;
        int stage = gameMgr.MainPlayer.GetCharacterById(playerId).Stage;
        characterPortrait.SetPortraitByCharacterId(playerId, stage,false);
        characterPortrait.gameObject.SetActive(true);
    }

    public void UpdateReward(List<ItemInfo> rewardList)
    {
        Transform templateTrans = templateItem.transform;
        // Only grows the pool: it starts at the current pool size and clones the template at the
        // template's world position and rotation for each extra item. For example, a pool of 1
        // with 3 rewards adds 2 clones.
        for (int i = _rewardList.Count; i < rewardList.Count; ++i)
        {
            ItemIconInfo tmpItem = Object.Instantiate(templateItem, templateTrans.position, templateTrans.rotation);
            tmpItem.transform.parent = uiGrid.transform;
            tmpItem.transform.localScale = templateTrans.localScale;
            _rewardList.Add(tmpItem);
        }

        // Walks the whole pool, filling the first rewardList.Count entries and hiding the rest. An
        // empty list hides every icon, including the template.
        for (int i = 0; i < _rewardList.Count; ++i)
        {
            ItemIconInfo tmpItem = _rewardList[i];
            if (i < rewardList.Count)
            {
                tmpItem.SetItem(rewardList[i].ItemId, rewardList[i].ItemCount, null, 0);
                tmpItem.gameObject.SetActive(true);
            }
            else
            {
                tmpItem.gameObject.SetActive(false);
            }
        }

        // Lays out the grid now and again on its next update, so icons that have just been
        // activated are positioned.
        uiGrid.Reposition();
        uiGrid.repositionNow = true;
    }
    #endregion
}
