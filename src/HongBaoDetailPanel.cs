/*
 * On open, shows the manager's HongBaoSingleNew: sender, the player's own share, gold and receive
 * counts as left/total, and its collector list. The collector list is drawn in a recycling
 * UIWrapContent. Wrap content callbacks keep _rankItemList in the same order as the wrap rows.
 * OnInitializeItem fills a row by its wrap index from the collector at its real index, but only
 * while the panel is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class HongBaoDetailPanel : MonoBehaviour
{
  public UILabel name;
  public UILabel hongBaoDes;
  public UILabel hongBaoSoulNumber;
  public UILabel hongbaoRecive;
  public UILabel hongbaoReciveNum;

  public UIWrapContent rankContent;
  public UIScrollView scrollView;
  /// <summary>
  /// Callbacks run when the player is found in the reward list.
  /// </summary>
  public List<EventDelegate> onUpgradeStar;

  private HongBaoClickType type;
  private OpenClosePanel _openClose;
  private List<HongBaoDetailPlayerItem> _rankItemList = new List<HongBaoDetailPlayerItem>();
  
  void Awake()
  {
    if (rankContent == null ||
        scrollView == null ||
        name == null ||
        hongBaoDes == null ||
        hongBaoSoulNumber == null ||
        hongbaoRecive == null ||
        hongbaoReciveNum == null)
    {
      if (Global.DEBUG)
      {
        Debug.LogWarning("HongBaoDetailPanel bind error");
      }
    }

    _openClose = GetComponent<OpenClosePanel>();
    _openClose.OnOpenStartEvent += OnOpenStart;

    rankContent.onInitializeItem += OnInitializeItem;
    rankContent.OnInitItemList += OnInitItemList;
    rankContent.OnAddItemEvent += OnAddItem;
  }
  
  void OnOpenStart(object param)
  {
    // A null param skips the refresh but still resets the scroll position.
    if (param != null)
    {
      
      HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
      HongBaoDetailParam paramInfo = (HongBaoDetailParam )param;
      type = paramInfo.hongbaoClick;
      if (hongBaoMgr.HongBaoSingleNew == null)
      {
        Debug.LogWarning("hongBaoMgr.HongBaoSingleNew is null");
        return;
      }
      
      UpdateDetail(hongBaoMgr.HongBaoSingleNew);
    }
    scrollView.ResetPosition();
  }
  
  void UpdateDetail(RedPacketInfo info)
  {
    if (info == null)
    {
      return;
    }
    
    HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;

    name.text = info.SenderName;
    
    // A non-null result is the player's own entry, whose Gold is shown below. When the player has
    // no entry, State 1 and State 0 choose between a text and no text. Any other state leaves
    // hongBaoDes as it was.
    if (hongBaoMgr.IsInRewardList(info) != null)
    {
      hongBaoDes.gameObject.SetActive(true);
      hongBaoDes.text = LanUtil.GetLanStr(101472);
      EventDelegate.Execute(onUpgradeStar);
    }
    else if (hongBaoMgr.IsInRewardList(info) == null && info.State == 1)
    {
      hongBaoDes.gameObject.SetActive(true);
      hongBaoDes.text = LanUtil.GetLanStr(101473);

    }
    else if (hongBaoMgr.IsInRewardList(info) == null && info.State == 0)
    {
      hongBaoDes.gameObject.SetActive(false);

    }
    
    

    // Both pairs are shown as left/total.
    hongbaoRecive.text = info.LeftGold.ToString() + "/" + info.TotalGold.ToString();
    hongbaoReciveNum.text = info.LeftReceiveCount.ToString() +"/" +info.TotalReceiveCount.ToString();
    
    if (hongBaoMgr.IsInRewardList(info) != null)
    {
      hongBaoSoulNumber.gameObject.SetActive(true);
      hongBaoSoulNumber.text = "x" +hongBaoMgr.IsInRewardList(info).Gold.ToString();
    }else
    {
      hongBaoSoulNumber.gameObject.SetActive(false);

    }

    UpdateRankInfo();
    
  }
  
  
  
  /// <summary>
  /// 更新排名信息
  /// </summary>
  void UpdateRankInfo()
  {
    
    HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;

    // An empty collector list sets MaxIndex to -1.
    int rankDataCount = hongBaoMgr.HongBaoSingleNew.GetCollectorList().Count;
    
    // When MaxIndex already fits the count, an explicit ForceUpdateItemList redraws the rows
    // instead of assigning the same value.
    if (rankContent.MaxIndex == rankDataCount - 1)
    {
      rankContent.ForceUpdateItemList();
    }
    else
    {
      rankContent.MaxIndex = rankDataCount - 1;
    }
  }
  
  /// <summary>
  /// wrapIndex picks the pooled row, and realIndex the collector entry.
  /// </summary>
  private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
  {
    HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
    if (_openClose.IsOpened)
    {
      
      _rankItemList[wrapIndex].UpdateRankInfo(hongBaoMgr.HongBaoSingleNew.GetCollectorList()[realIndex]);
    }
  }
  
  
  void OnInitItemList()
  {
    // Rebuilt in ItemList order so that wrap indexes line up with the pool.
    _rankItemList.Clear();
    List<Transform> itemTransforms = rankContent.ItemList;
    for (int i = 0; i < itemTransforms.Count; i++)
    {
      Transform trans = itemTransforms[i];
      HongBaoDetailPlayerItem rankItem = trans.GetComponent<HongBaoDetailPlayerItem>();
      _rankItemList.Add(rankItem);
    }
  }
  
  void OnAddItem(Transform item)
  {
    HongBaoDetailPlayerItem rankItem = item.GetComponent<HongBaoDetailPlayerItem>();
    _rankItemList.Add(rankItem);
  }
  
  void OnDestroy()
  {
    
    if (_openClose != null)
    {
      _openClose.OnOpenStartEvent -= OnOpenStart;
    }
    
    if (rankContent != null)
    {
      rankContent.onInitializeItem -= OnInitializeItem;
      rankContent.OnInitItemList -= OnInitItemList;
      rankContent.OnAddItemEvent -= OnAddItem;
    }
  }

}
