/*
 * Campaign entry relying entirely on base defaults, so its reward lists are null.
 */
using UnityEngine;

/// <summary>
/// 仙豆月卡专用
/// </summary>
public class NoRewardVoExtend : CampVoExtend
{
    public NoRewardVoExtend(CampInfoExtend data) : base(data)
    {
    }
}
