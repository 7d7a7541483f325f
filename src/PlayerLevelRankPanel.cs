/*
 * Shows the player-level ranking as a recycled scroll list, plus a separate row for the main
 * player. Awake wires the panel's open event, the wrap content's item events and the manager's
 * level-rank update event, and OnDestroy unwires them. Each visible row maps directly to
 * PlayerLevelList[realIndex]. The displayed rank number comes from each entry, not from its
 * position in the list.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PlayerLevelRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    public UILabel noContentNoticeLab;
    public UIWrapContent rankContent;
    public UIScrollView scrollView;
    public PlayerLevelRankItem selfRankInfo;
    public GameObject noSelfRankObj;
    public UILabel noSelfRankNoticeLab;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Kept in the same order as rankContent.ItemList, so wrapIndex indexes it directly.
    /// </summary>
    private List<PlayerLevelRankItem> _rankItemList;
    public List<string> topSpecialTagSprString;

    private void Awake()
    {
        if (hasContentObj == null ||
            noContentObj == null ||
            noContentNoticeLab == null ||
            rankContent == null ||
            scrollView == null ||
            selfRankInfo == null ||
            noSelfRankObj == null ||
            noSelfRankNoticeLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerLevelRankPanel bind error");
            }
            return;
        }

        _rankItemList = new List<PlayerLevelRankItem>();
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;
        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
        noSelfRankNoticeLab.text = LanUtil.GetLanStr(6921);
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.CharacterRankMgr.OnPlayerLevelRankUpdateEvent += OnPlayerLevelRankUpdate;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.CharacterRankMgr.OnPlayerLevelRankUpdateEvent -= OnPlayerLevelRankUpdate;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// A null list, or an index at or past Count, leaves the row unchanged. Example: with 10
    /// entries, realIndex 9 is the last one filled.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows requested while closed are skipped, because opening the panel refreshes them.
        if (!_openClose.IsOpened)
            return;
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        if (mgr.PlayerLevelList == null)
            return;
        if (mgr.PlayerLevelList.Count > realIndex)
        {
            _rankItemList[wrapIndex].UpdateRankInfo(mgr.PlayerLevelList[realIndex]);
        }
    }

    /// <summary>
    /// Rebuilt from scratch on each wrap-content rebuild, so stale rows never remain in the list.
    /// </summary>
    private void OnInitItemList()
    {
        _rankItemList.Clear();
        var tfList = rankContent.ItemList;
        for (int i = 0; i < tfList.Count; i++)
        {
            Transform tf = tfList[i];
            PlayerLevelRankItem rankItem = tf.GetComponent<PlayerLevelRankItem>();
            _rankItemList.Add(rankItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        PlayerLevelRankItem rankItem = item.GetComponent<PlayerLevelRankItem>();
        _rankItemList.Add(rankItem);
    }

    /// <summary>
    /// Refreshes the data, then resets the scroll view so each open starts at the top of the list.
    /// </summary>
    private void OnOpenStart(object param)
    {
        UpdateRankInfo();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Updates that arrive while the panel is closed are dropped. The next open reloads the data
    /// anyway.
    /// </summary>
    private void OnPlayerLevelRankUpdate()
    {
        if (!_openClose.IsOpened)
            return;
        UpdateRankInfo();
    }

    /// <summary>
    /// Example: 20 entries give MaxIndex 19. If MaxIndex was already 19, the rows are forced to
    /// redraw instead.
    /// </summary>
    private void UpdateRankInfo()
    {
        CharacterRankMgr rankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        int listCount = Singleton<GameManager>.Instance.CharacterRankMgr.PlayerLevelList.Count;
        // An empty ranking hides the self row too, whatever the player's own rank is.
        if (listCount == 0)
        {
            hasContentObj.gameObject.SetActive(false);
            noContentObj.gameObject.SetActive(true);
            noSelfRankObj.gameObject.SetActive(true);
            selfRankInfo.gameObject.SetActive(false);
        }
        else
        {
            hasContentObj.gameObject.SetActive(true);
            noContentObj.gameObject.SetActive(false);
            if (rankContent.MaxIndex == listCount - 1)
            {
                rankContent.ForceUpdateItemList();
            }
            else
            {
                rankContent.MaxIndex = listCount - 1;
            }
            // A self rank of 0 or below means the player is not ranked, so the notice is shown.
            // Otherwise the self row is filled from the manager's own entry.
            if (rankMgr.CurSelfPlayerLevelRank > 0)
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateRankInfo(rankMgr.GetSelfPlayerLevelRankingInfo());
            }
            else
            {
                noSelfRankObj.gameObject.SetActive(true);
                selfRankInfo.gameObject.SetActive(false);
            }
        }
    }
}
