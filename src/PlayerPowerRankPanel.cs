/*
 * Shows the player-power ranking as a recycled scroll list, plus a separate row for the main
 * player. Awake wires the open event, the wrap-content item events and the manager's power-rank
 * update event, and OnDestroy unwires them. Here the rank number is derived from the list
 * position: realIndex 0 is rank 1. The self row instead passes the manager's
 * CurSelfPlayerPowerRank.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PlayerPowerRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    public UILabel noContentNoticeLab;
    public UIWrapContent rankContent;
    public UIScrollView scrollView;
    public PlayerPowerRankItem selfRankInfo;
    public GameObject noSelfRankObj;
    public UILabel noSelfRankNoticeLab;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Parallel to rankContent.ItemList, so wrapIndex selects the matching item component.
    /// </summary>
    private List<PlayerPowerRankItem> _rankItemList;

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
                Debug.LogWarning("PlayerPowerRankPanel bind error");
            }
            return;
        }

        _rankItemList = new List<PlayerPowerRankItem>();
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;
        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
        noSelfRankNoticeLab.text = LanUtil.GetLanStr(6921);
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.CharacterRankMgr.OnPlayerPowerRankUpdateEvent += OnPlayerPowerRankUpdate;
    }

    /// <summary>
    /// The GameManager null check allows teardown after the singleton is gone.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.CharacterRankMgr.OnPlayerPowerRankUpdateEvent -= OnPlayerPowerRankUpdate;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// Example: realIndex 4 shows PlayerPowerList[4] as rank 5. A null list, or realIndex at or
    /// past Count, leaves the row unchanged.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClose.IsOpened)
            return;
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        if (mgr.PlayerPowerList == null)
            return;
        if (mgr.PlayerPowerList.Count > realIndex)
        {
            _rankItemList[wrapIndex].UpdateRankInfo(realIndex + 1, mgr.PlayerPowerList[realIndex]);
        }
    }

    /// <summary>
    /// Cleared and refilled so its order always matches the wrap content's items.
    /// </summary>
    private void OnInitItemList()
    {
        _rankItemList.Clear();
        var tfList = rankContent.ItemList;
        for (int i = 0; i < tfList.Count; i++)
        {
            Transform tf = tfList[i];
            PlayerPowerRankItem rankItem = tf.GetComponent<PlayerPowerRankItem>();
            _rankItemList.Add(rankItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        PlayerPowerRankItem rankItem = item.GetComponent<PlayerPowerRankItem>();
        _rankItemList.Add(rankItem);
    }

    /// <summary>
    /// Reloads the data, then resets the scroll view so every open starts from the top.
    /// </summary>
    private void OnOpenStart(object param)
    {
        UpdateRankInfo();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Changes are ignored while closed, because the next open refreshes everything.
    /// </summary>
    private void OnPlayerPowerRankUpdate()
    {
        if (!_openClose.IsOpened)
            return;
        UpdateRankInfo();
    }

    /// <summary>
    /// Example: 50 entries give MaxIndex 49. An unchanged count forces the existing rows to redraw
    /// with fresh data.
    /// </summary>
    private void UpdateRankInfo()
    {
        CharacterRankMgr rankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        int listCount = rankMgr.PlayerPowerList.Count;
        // With no entries, the self row is hidden along with the list.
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
            // Only a positive self rank shows the self row, and that rank is passed explicitly as
            // the row's rank number.
            if (rankMgr.CurSelfPlayerPowerRank > 0)
            {
                noSelfRankObj.gameObject.SetActive(false);
                selfRankInfo.gameObject.SetActive(true);
                selfRankInfo.UpdateRankInfo(rankMgr.CurSelfPlayerPowerRank, rankMgr.GetSelfPlayerPowerRankingInfo());
            }
            else
            {
                noSelfRankObj.gameObject.SetActive(true);
                selfRankInfo.gameObject.SetActive(false);
            }
        }
    }
}
