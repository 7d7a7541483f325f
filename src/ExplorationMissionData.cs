/*
 * Wraps one server mission record with its MissionConfig, a per-block speed-up rate and a reward
 * list. The reward list holds the config's reward items, plus its chest item when that item id is
 * non-zero. The constructor clamps a negative countdown to 0 and fixes an absolute end time.
 * UpdateCountDown then rewrites countDown from that end time, and SpeedUpCost prices what remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplorationMissionData {
    private ExplorationMissionInfo _data;
    public ExplorationMissionInfo Data {
        get { return _data; }
    }
    private float _missionCountDown;
    private List<RewardItem> _rewardItems;
    public List<RewardItem> RewardItems {
        get { return _rewardItems; }
    }
    /// <summary>
    /// 计算任务倒计时结束时间
    /// </summary>
    private void InitMissionCountDown() {
        if (_data.countDown < 0) {
            _data.countDown = 0;
        }
        _missionCountDown = _data.countDown + Singleton<TimeManager>.Instance.SystemTime;        
    }
    private MissionConfig _missionConfig;
    public MissionConfig MissionConfig {
        get {
            return _missionConfig;
        }
    }
    private int _accelerate;
    /// <summary>
    /// 任务派遣加速总花费
    /// </summary>
    public int SpeedUpCost {
        get {
            int rst = 0;
            if (_data.countDown >= 0) {
                // Rounds the remaining time up to whole SIXTEEN-sized blocks: countDown 125 gives
                // 2 blocks plus 5 over, so 3, times _accelerate; countDown 0 costs 0.
                rst = _data.countDown / ExplorationMissionMgr.SIXTEEN;
                if (_data.countDown % ExplorationMissionMgr.SIXTEEN > 0) {
                    rst++;
                }  
                return rst * _accelerate;
            }
            return rst;
        }
    }
    /// <summary>
    /// 计时器管理心跳报文
    /// 注：判断任务派遣进度是否可以领取任务    
    /// </summary>
    public void UpdateCountDown() {
        if (_data.countDown > 0) {
            // Only a positive countdown is recomputed, floored at 0 and truncated to int, so a
            // finished mission stays at 0.
            _data.countDown = (int)Mathf.Max(0, _missionCountDown - Singleton<TimeManager>.Instance.SystemTime);
        }
    }

    public ExplorationMissionData(ExplorationMissionInfo data, int accelerate) {
        _data = data;
        _missionConfig = Singleton<ConfigManager>.Instance.MissionConfig.GetConfigById(_data.missionId);
        _accelerate = accelerate;
        InitMissionCountDown();
        _rewardItems = new List<RewardItem>();
        _rewardItems.AddRange(_missionConfig.RewardItem);
        if (_missionConfig.ChestItemId.itemId != 0) {
            _rewardItems.Add(_missionConfig.ChestItemId);
        }
    }
}
