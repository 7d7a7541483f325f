/*
 * Shows one daily activity reward box that pulses while its reward can be claimed. A click either
 * requests the reward or lists it. RefreshUI sets the index that both methods use to look up data
 * from the daily manager, so it must run before clicks matter.
 */
using UnityEngine;

public class DailyBoxItem : MonoBehaviour {
    public UISprite _boxSp;
    public UILabel _valLbl;
    /// <summary>
    /// Stays 0 until RefreshUI sets it.
    /// </summary>
    int _index = 0;
    void Awake()
    {
        if (_boxSp == null ||
            _valLbl == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DailyBoxItem bind error");
            }
            return;
        }

        UIEventListener.Get(gameObject).onClick = OnBoxClick;
    } 
    public void RefreshUI(int index)
    {
        _index = index;
        DailyActiveData activeData = Singleton<GameManager>.Instance.DailyMgr.GetDailyActiveDataById(_index);
        // The tween is created once and reused afterwards. It loops from normal size to 1.2 on x
        // and y, while z keeps the component's default target value.
        TweenScale scaleTween = gameObject.GetComponent<TweenScale>();
        if (scaleTween == null)
        {
            scaleTween = gameObject.AddComponent<TweenScale>();
            scaleTween.from = Vector3.one;
            Vector3 val = scaleTween.to;
            val.x = 1.2f;
            val.y = 1.2f;
            scaleTween.to = val;
            scaleTween.style = UITweener.Style.Loop;
        }

        // Only the Finished state enables and plays the loop; every other state disables the
        // tween.
        if (activeData.Info.State == (int)ActiveState.Finished)
        {
            scaleTween.enabled = true;
            scaleTween.PlayForward();
            
        }
        else
        {
            scaleTween.enabled = false;
           
        }
    }

    /// <summary>
    /// A Finished box sends the claim request, and if the manager answers NotFinish or Received a
    /// tip explains why; other answers show nothing. NotFinish and Received boxes instead open a
    /// tips panel listing the configured rewards, copied into a new list.
    /// </summary>
    void OnBoxClick(GameObject go)
    {
        DailyActiveData activeData = Singleton<GameManager>.Instance.DailyMgr.GetDailyActiveDataById(_index);
         //可以领取
        if( activeData.Info.State == (int)ActiveState.Finished)
         {
            ActiveState state =  Singleton<GameManager>.Instance.DailyMgr.ReqDailyMissionActiveReward(_index);
             switch (state)
             {
                 case ActiveState.NotFinish:
                     Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159937));
                     break;
                 case ActiveState.Received:
                     Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159938));
                     break;
             }
        }
        //查看领取奖励
        else if (activeData.Info.State == (int)ActiveState.NotFinish
                 || activeData.Info.State == (int)ActiveState.Received)
        {
             System.Collections.Generic.List<RewardItem> rewardItems =new System.Collections.Generic.List<RewardItem>();
            rewardItems.AddRange(activeData.Config.Reward);      
            ItemIconInfo.ShowTipsPanel(ItemTipsType.SimpleRewardListTips, 0, 0, rewardItems);
        }
    }
}
