/*
 * Shows one entry's sender name and count.
 */
using UnityEngine;

public class HongBaoActiveItem : MonoBehaviour {

  public UILabel name;
  public UILabel soulNumber;
  
  
  void Awake()
  {
    if (name == null ||
        soulNumber == null )
    {
      if (Global.DEBUG)
      {
        Debug.LogWarning("HongBaoActiveItem bind error");
      }
    }

  }
  
  public void UpdateRankInfo(HongBaoActive Info)
  {
    name.text = Info.SenderName;
    
    // The string "-1" shows a localized text instead of the numbers; otherwise TotalNum comes
    // before LeftNum.
    if (Info.LeftNum == "-1")
    {
      soulNumber.text = LanUtil.GetLanStr(101483);
    }
    else 
    {
      soulNumber.text = Info.TotalNum +"/" + Info.LeftNum;
    }
    
  }

}
