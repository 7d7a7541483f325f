/*
 * Shows the gang-battle ranking as a recycled scroll list, plus a separate row for the player's
 * own gang. Awake subscribes to the panel's open event, to the wrap content's item events and to
 * the rank manager's update events, and OnDestroy removes these subscriptions. When a lucky gang
 * exists it takes list index 0, and the ranked gangs move down by one index. Manager updates are
 * ignored while the panel is closed, because OnOpenStart rebuilds everything each time the panel
 * opens.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    public UILabel noContentNoticeLab;
    public UIWrapContent rankContent;
    public UIScrollView scrollView;
    public GangBattleRankItem selfRankInfo;
    public GameObject noSelfRankObj;
    public UILabel noSelfRankNoticeLab;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Mirrors rankContent.ItemList in the same order, so the wrapIndex passed by the wrap content
    /// indexes it directly. OnInitItemList rebuilds it and OnAddItem appends to it.
    /// </summary>
    private List<GangBattleRankItem> _rankItemList;
    /// <summary>
    /// Read by GangBattleRankItem. Entry i is the tag sprite for rank i + 1.
    /// </summary>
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

        _rankItemList = new List<GangBattleRankItem>();
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.CharacterRankMgr.OnGangBattleRankUpdateEvent += OnGangBattleRankUpdate;
        gameMgr.CharacterRankMgr.OnSelfGangBattleRankChangeEvent += OnSelfGangBattleRankChange;
        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
        noSelfRankNoticeLab.text = LanUtil.GetLanStr(6925);
    }

    /// <summary>
    /// The GameManager null check covers teardown after the singleton is already gone. In that case
    /// only the wrap-content handlers are removed.
    /// </summary>
    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.CharacterRankMgr.OnGangBattleRankUpdateEvent -= OnGangBattleRankUpdate;
            gameMgr.CharacterRankMgr.OnSelfGangBattleRankChangeEvent -= OnSelfGangBattleRankChange;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// Maps a list index to a ranking entry. With a lucky gang and 5 ranked gangs, realIndex 0
    /// gives the lucky row and realIndex 3 gives rank 3 from GangBattleList[2]. realIndex 6 fails
    /// Count &gt;= realIndex, so that row is left unchanged. Without a lucky gang, realIndex 0
    /// gives rank 1 from GangBattleList[0].
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows the wrap content asks for while the panel is closed are skipped. Opening the panel
        // refreshes them.
        if (!_openClose.IsOpened)
            return;
        CharacterRankMgr rankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        if (rankMgr.HasLuckyGangBattle)
        {
            if (realIndex == 0)
            {
                _rankItemList[wrapIndex].UpdateLuckRankInfo(rankMgr.LuckyGangBattle);
            }
            else if (rankMgr.GangBattleList.Count >= realIndex)
            {
                _rankItemList[wrapIndex].UpdateRankInfo(realIndex, rankMgr.GangBattleList[realIndex - 1]);
            }
        }
        else if (rankMgr.GangBattleList.Count > realIndex)
        {
            _rankItemList[wrapIndex].UpdateRankInfo(realIndex + 1, rankMgr.GangBattleList[realIndex]);
        }
    }

    /// <summary>
    /// Called when the wrap content rebuilds its items. The list is cleared first, so it matches
    /// ItemList one to one.
    /// </summary>
    private void OnInitItemList()
    {
        _rankItemList.Clear();
        var tfList = rankContent.ItemList;
        for (int i = 0; i < tfList.Count; i++)
        {
            Transform tf = tfList[i];
            GangBattleRankItem rankItem = tf.GetComponent<GangBattleRankItem>();
            _rankItemList.Add(rankItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        GangBattleRankItem rankItem = item.GetComponent<GangBattleRankItem>();
        _rankItemList.Add(rankItem);
    }

    /// <summary>
    /// Refreshes the data, then resets the scroll view so the list is shown from its start on every
    /// open.
    /// </summary>
    private void OnOpenStart(object param)
    {
        UpdateRankInfo();
        scrollView.ResetPosition();
    }

    private void OnGangBattleRankUpdate()
    {
        if (!_openClose.IsOpened)
            return;
        UpdateRankInfo();
    }

    /// <summary>
    /// A change to the own gang's rank updates only the self row, not the scroll list.
    /// </summary>
    private void OnSelfGangBattleRankChange()
    {
        if (!_openClose.IsOpened)
            return;
        UpdateSelfGangRankInfo();
    }

    /// <summary>
    /// The lucky row counts as one extra row. For example, 4 ranked gangs plus a lucky gang give 5
    /// rows and MaxIndex 4.
    /// </summary>
    private void UpdateRankInfo()
    {
        CharacterRankMgr rankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        int gangBattleCount = rankMgr.GangBattleList.Count;
        if (rankMgr.HasLuckyGangBattle)
            gangBattleCount++;
        // With no rows at all, the self row is hidden and the notice is shown without checking the
        // own gang's rank.
        if (gangBattleCount == 0)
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
            // When the row count is unchanged, ForceUpdateItemList makes the visible rows re-read
            // the manager's data. When the count changed, this method relies on the MaxIndex
            // assignment alone.
            if (rankContent.MaxIndex == gangBattleCount - 1)
            {
                rankContent.ForceUpdateItemList();
            }
            else
            {
                rankContent.MaxIndex = gangBattleCount - 1;
            }
            UpdateSelfGangRankInfo();
        }
    }

    /// <summary>
    /// Picks the self row. A positive rank is checked before lucky status, so a ranked gang is
    /// shown with its number. A gang that is neither ranked nor lucky, or a player with no gang,
    /// sees the notice instead.
    /// </summary>
    private void UpdateSelfGangRankInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CharacterRankMgr rankMgr = gameMgr.CharacterRankMgr;
        if (gameMgr.GangMgr.HasGang)
        {
            if (rankMgr.CurSelfGangBattleRank > 0)
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateRankInfo(rankMgr.CurSelfGangBattleRank, rankMgr.GetSelfGangBattleRankingInfo());
            }
            else if (rankMgr.SeflIsLuckyGangBattle())
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateLuckRankInfo(rankMgr.GetSelfGangBattleRankingInfo());
            }
            else
            {
                noSelfRankObj.gameObject.SetActive(true);
                selfRankInfo.gameObject.SetActive(false);
            }
        }
        else
        {
            noSelfRankObj.gameObject.SetActive(true);
            selfRankInfo.gameObject.SetActive(false);
        }
    }
}
