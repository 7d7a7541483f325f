/*
 * Popup text for a knife-skin reward. It holds a reference back to the reward row that owns it, so
 * it can close itself through that row.
 */
using UnityEngine;

public class WarriorsKinfeSkinTips : MonoBehaviour {

    public UILabel deslabel;
    public WarriorsGrandingRewardItem template;

    private void Awake()
    {
        if (deslabel == null || template == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsKinfeSkinTips component not bind!");
            }
        }
    }

    public void SetKnifeSkin(int time)
    {
        string str = null;
        // A positive time fills it into the formatted text; 0 or -1 select the other text.
        if(time > 0)
        {
            str = string.Format(LanUtil.GetLanStr(101297),time);
        }
        else
        { 
            str = LanUtil.GetLanStr(101298);
        }
        deslabel.text = str;
    }

    private void OnCloseTips()
    {
        template.OnCloseShowTips();
    }
}
