/*
 * Fills one result row of a repeated training run. It shows the run's number counting from 1, the
 * attribute bar for the given buff info, the bomb count, and the added value the training manager
 * reports for that run index, rounded to an integer.
 */
using UnityEngine;

public class SpecialTrainingOverAttributeItem : MonoBehaviour
{
    public UILabel trainingTimesLab;
    public TrainingAttributeItem attribute;
    public UILabel bombNumLab;
    public UILabel addNumLab;
    void Awake()
    {
        // check component bind
        if (trainingTimesLab == null || attribute == null || bombNumLab == null || addNumLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialTrainingOverAttributeItem bind error");
            return;
        }
    }

    public void UpdateTrainingAttribute(int index, int charId, TrainingBuffInfo buffInfo, int bombNum)
    {
        trainingTimesLab.text = string.Format(LanUtil.GetLanStr(129383), index + 1);
        attribute.UpdateAttribute(charId, buffInfo);
        bombNumLab.text = string.Format(LanUtil.GetLanStr(2004), bombNum);
        float addValue = Singleton<GameManager>.Instance.SpecialTrainingMgr.GetCurManyTrainingAddValue(index);
        addNumLab.text = string.Format(LanUtil.GetLanStr(5917), MathUtil.RoundToInt(addValue));
    }
}
