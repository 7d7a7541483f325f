/*
 * Shows a girl's name and loads her Live2D model for whichever outfit applies, then plays motions
 * from named motion groups. Met girls use their stored current fashion, while unmet ones use the
 * first fashion listed in their config. The outfit number picks both the folder and the model
 * file: fashion 3 gives "Live2D/<ResourceName>/3/" and "3.model.json". StartRandomMotion can be
 * called repeatedly and draws one of four groups each time.
 */
using UnityEngine;

public class GirlLive2DController : MonoBehaviour
{
    public enum GirlMotionType
    {
        Idle,
        Link,
        Meet,
        Dress,
        Max
    }

    // Live2D名字
    public UILabel girlName;

    // Live2D模型
    public LAppModelProxy girlModel;

    // Girl模型
    public LAppModelProxy GirlModel
    {
        get { return this.girlModel; }
    }

    /// <summary>
    /// 设置女孩
    /// </summary>
    public void SetGirl(int girlId)
    {
        // Without both bindings nothing is loaded and the name label keeps its old text.
        if (girlModel == null || girlName == null)
        {
            return;
        }
        var config = GirlMgr.GetGirlConfig(girlId);
        if (config == null)
        {
            return;
        }

        girlName.text = LanUtil.GetLanStr(config.Name);
        var girlMgr = GameManager.Instance.GirlMgr;
        int curFashion = 0;
        // The unmet branch reads Fashion[0], so every girl config needs at least one fashion
        // entry.
        if (girlMgr.IsMetGirl(girlId))
        {
            curFashion = girlMgr.GetGirlInfoById(girlId).CurFashion;
        }
        else
        {
            curFashion = config.Fashion[0];
        }

        // 模型路径
        var sb = Global.defaultStringBuilder;
        // The builder is shared, so it is cleared before each string is built to keep earlier text
        // out of the path.
        sb.Clear();
        string path = sb.Append("Live2D/").
            Append(config.ResourceName).
            Append('/').
            AppendNumber(curFashion).
            Append('/').
            ToString();

        // 模型配置文件名称
        sb.Clear();
        string fileName = sb.AppendNumber(curFashion).Append(".model.json").ToString();

        girlModel.LoadModel(path, fileName);

        // 暂时选择一个idle的动作
        girlModel.StartRandomMotion("idle", 3);
    }

    /// <summary>
    /// 播放随机动作
    /// </summary>
    public void StartRandomMotion()
    {
        // An inactive or hidden object plays no motion.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so this draws 0 to 3, one of the
        // four real motion types.
        var motionType = (GirlMotionType)Random.Range(0, (int)GirlMotionType.Max);
        string motionGroup;
        switch (motionType)
        {
            case GirlMotionType.Idle:
                motionGroup = "idle";
                break;
            case GirlMotionType.Link:
                motionGroup = "link";
                break;
            case GirlMotionType.Meet:
                motionGroup = "meet";
                break;
            case GirlMotionType.Dress:
                motionGroup = "dress";
                break;
            default:
                motionGroup = "idle";
                break;
        }
        girlModel.StartRandomMotion(motionGroup, 3);
    }
}
