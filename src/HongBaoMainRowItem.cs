/*
 * Fills one row of a wrapped list with several HongBaoMainSingle cells, paging the data by the
 * row's real index. It also opens mainTipsPanel with a detail parameter when the manager raises
 * OnOpenDetailEvent and the current click type is Main. Every live row subscribes, and each one
 * reacts to the same event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HongBaoMainRowItem : MonoBehaviour
{
  public OpenClosePanel mainTipsPanel;
  public List<HongBaoMainSingle> itemList;
  private int hongBaoID;
  

  public List<HongBaoMainSingle> ItemList
  {
    get
    {
      return itemList;
    }
  }
  
  void Awake()
  {
    
    if (mainTipsPanel == null ||
       itemList == null)
    {
      if (Global.DEBUG)
      {
        Debug.LogWarning("HongBaoMainRowItem bind error");
      }
    }

    HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
    hongBaoMgr.OnOpenDetailEvent += OnOpenDetail;
  }

  void OnOpenDetail()
  {
    
    HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
    if (hongBaoMgr.CurClickTpe == HongBaoClickType.Main)
    {
      HongBaoDetailParam detailParam;
      detailParam = new HongBaoDetailParam();
      detailParam.hongbaoId = hongBaoID;
      detailParam.hongbaoClick = hongBaoMgr.CurClickTpe;
      mainTipsPanel.Open(false,detailParam);
    }
    
    
  }
  
  public void UpdateItems(List<MainRedPacketInfo> itemInfoList, int realIndex)
  {
    int itemListCount = itemList.Count;
    // Example: with 3 cells, realIndex 2 covers entries 6 to 8; with 7 entries only entry 6 is
    // shown and the other two cells are hidden.
    int beginIndex = realIndex * itemListCount;
    for (int i = 0; i < itemListCount; i++)
    {
      int entireIndex = beginIndex + i;
      HongBaoMainSingle item = itemList[i];
      if (entireIndex >= itemInfoList.Count)
      {
        item.gameObject.SetActive(false);
        continue;
      }
      else
      {
        item.gameObject.SetActive(true);

      }
      
      MainRedPacketInfo rankInfo = itemInfoList[entireIndex];
       item.UpdateRankInfo(rankInfo);
      
    }
  }


  void OnDestroy()
  {
    // Removes the subscription made in Awake.
    HongBaoMgr hongBaoMgr = Singleton<GameManager>.Instance.HongBaoMgr;
    hongBaoMgr.OnOpenDetailEvent -= OnOpenDetail;
  }
  
}
