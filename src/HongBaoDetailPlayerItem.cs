/*
 * Shows one collector's name and gold, and marks the best collector.
 */
using UnityEngine;

public class HongBaoDetailPlayerItem : MonoBehaviour
{

  public UILabel name;
  public UILabel soulNumber;
  public GameObject yunqiBest;

  void Awake()
  {
    if (name == null ||
        soulNumber == null ||
        yunqiBest == null)
    {
      if (Global.DEBUG)
      {
        Debug.LogWarning("HongBaoDetailPlayerItem bind error");
      }
    }

  }

  public void UpdateRankInfo(CollectorInfo collectorInfo)
  {

    name.text = collectorInfo.Name;
    
    soulNumber.text = collectorInfo.Gold.ToString();
    
    // Only 0 and 1 change the marker; other values leave it as it was.
    if (collectorInfo.IsBest == 0)
    {
      yunqiBest.SetActive(false);
    }
    else if (collectorInfo.IsBest == 1)
    {
      yunqiBest.SetActive(true);
    }
    
  }
  
}
