/*
 * Shows the daily draw limit for a lottery type and hides itself when the cost info gives no
 * positive limit.
 */
using UnityEngine;

public class LotteryLimitInfo : MonoBehaviour
{
    public UILabel labelLimitTimes;

    void Awake()
    {
        if (labelLimitTimes == null)
        {
            Debug.LogError("LotteryLimitInfo component not bind!");
        }
    }

    public void Init(LotteryType type)
    {
        var costInfo = Singleton<GameManager>.Instance.Lottery.GetLotteryCostInfo(type);
        var dayLimit = costInfo.dayLimitTimes;
        // A limit of zero or less hides this object. A limit of 5 shows text 2816 formatted with
        // 5.
        if (dayLimit > 0)
        {
            gameObject.SetActive(true);
            labelLimitTimes.text = string.Format(LanUtil.GetLanStr(2816), dayLimit);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
