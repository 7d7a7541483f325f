/*
 * Renders one trained attribute as a name, a current/max value label and two stacked progress
 * bars. The back bar marks MaxPercent, and the front bar shows progress scaled into that range,
 * turning green when it reaches the cap.
 */
using UnityEngine;

// 训练属性条目
public class TrainingAttributeItem : MonoBehaviour
{
    public UILabel attributeName;                                   // 属性名
    public UILabel attributeValue;                                  // 属性值
    public UIProgressBar progressBack;                              // 后面的进度条
    public UIProgressBar progressFront;                             // 前面的进度条
    public UISprite progressFrontSpr;                               // 进度条前景图
    void Awake()
    {
        // check component bind
        if (attributeName == null || attributeValue == null || progressBack == null || progressFront == null || progressFrontSpr == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("TrainingAttributeItem bind error");
            return;
        }
    }

    public void UpdateAttribute(int charId, TrainingBuffInfo buffInfo)
    {
        // Attribute types other than these five leave the name text unchanged.
        if (buffInfo.AttributeType == AttributeType.Hp)
            attributeName.text = LanUtil.GetLanStr(5811);
        else if (buffInfo.AttributeType == AttributeType.Sp)
            attributeName.text = LanUtil.GetLanStr(5814);
        else if (buffInfo.AttributeType == AttributeType.Atk)
            attributeName.text = LanUtil.GetLanStr(5812);
        else if (buffInfo.AttributeType == AttributeType.Def)
            attributeName.text = LanUtil.GetLanStr(5815);
        else if (buffInfo.AttributeType == AttributeType.Crit)
            attributeName.text = LanUtil.GetLanStr(5816);
        float maxValue = Singleton<GameManager>.Instance.SpecialTrainingMgr.GetCharacterTrainBuffMaxValue(charId, buffInfo.BuffId);
        attributeValue.text = string.Format(LanUtil.GetLanStr(5908), MathUtil.RoundToInt(buffInfo.CurValue), MathUtil.RoundToInt(maxValue));
        // The back bar sits at MaxPercent, marking how far the front bar can go.
        progressBack.value = buffInfo.MaxPercent;
        // Current over max, scaled by MaxPercent and capped at it. With current 50, max 200 and
        // MaxPercent 0.8 this gives 0.2; with current 250 it gives 1.0, which is capped to 0.8 and
        // drawn green.
        float value = Mathf.Min(buffInfo.CurValue / maxValue * buffInfo.MaxPercent, buffInfo.MaxPercent);
        progressFront.value = value;
        progressFrontSpr.color = value >= buffInfo.MaxPercent ? SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.MAX_TRAINING_GREEN) : Color.white;
    }
}
