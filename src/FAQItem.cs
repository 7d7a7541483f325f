/*
 * Displays one FAQ entry's localized question and answer, looked up either by id or from a
 * supplied config.
 */
using UnityEngine;

public class FAQItem : MonoBehaviour {

    public UILabel titleNameLab;
    public UILabel descLab;
    public GameObject tweenObj;
    public UIPlayTween tween;

    private void Awake()
    {
        if (titleNameLab == null || descLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FAQItem bind error");
            }
            return;
        }
    }

    public void UpdateFAQInfo(int faqId)
    {
        FAQConfig config = Singleton<ConfigManager>.Instance.FaqConfig.GetConfigById(faqId);
        titleNameLab.text = LanUtil.GetLanStr(config.FAQQuestion);
        descLab.text = LanUtil.GetLanStr(config.FAQAnswer);
    }

    public void UpdateFAQInfo(FAQConfig config)
    {
        titleNameLab.text = LanUtil.GetLanStr(config.FAQQuestion);
        descLab.text = LanUtil.GetLanStr(config.FAQAnswer);

       
        // The config overload plays the tween forward again when the tween object is already
        // active. The id overload never touches the tween.
        if (tween != null && tweenObj != null && tweenObj.activeSelf)
        {
            tween.PlayForward();
        }
    }
}
