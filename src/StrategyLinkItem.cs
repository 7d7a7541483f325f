/*
 * A link button in the strategy content. It shows a destination name and, when clicked, asks the
 * main scene UI manager to open the stored target system.
 */
using UnityEngine;

public class StrategyLinkItem : MonoBehaviour
{ 
    //通道名称
    public UILabel linkNameLab;

    private TargetSystem _target;

    private void Awake()
    {
        if (linkNameLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("StrategyLinkItem bind error");

            return;
        }
    }

    public void UpdateLinkInfo(TextTargetSystem target)
    { 
        //[通道名称]
        linkNameLab.text = LanUtil.GetLanStr(target.param4);
        // param4 only supplies the label text; systemType and param1 to param3 are what OnClick
        // passes on.
        _target.systemType = target.systemType;
        _target.param1 = target.param1;
        _target.param2 = target.param2;
        _target.param3 = target.param3;
    }
	
    public void OnClick()
    { 
        //跳转到目标界面
        MainSceneUIManager sceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Does nothing when no MainSceneUIManager is present.
        if (sceneUIMgr != null)
        {
            sceneUIMgr.OpenTargetSystemEx(_target);
        }
    }
}
