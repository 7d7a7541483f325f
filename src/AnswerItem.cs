/*
 * Displays one answer option of a quiz question: its text and, depending on the round stored in
 * FunAskMgr's shared AskBaseInfo, a percentage badge, a coloured background and a tick on the
 * correct answer. Each item takes its key from the last character of its GameObject name. It
 * compares that key with the shared current selection and correct answer, and it sends the key to
 * FunAskMgr.SelectSubject when clicked.
 */
using System.Linq;

using UnityEngine;

public class AnswerItem : MonoBehaviour
{
    #region 资源绑定
    public GameObject leftCorner;
    public UILabel percentLabel;
    public UILabel labContent;
    public GameObject correctRoot;   //打勾的图片
    public GameObject selectFrame;
    public UIButton askBtn;
    public GameObject blueBackground;
    public GameObject redBackground;
    #endregion

    /// <summary>
    /// Single-character key taken from the object name in Awake; every comparison with AskBaseInfo
    /// uses it.
    /// </summary>
    private string _key;
    /// <summary>
    /// 更新选中状态
    /// </summary>
    public void UpdateSelectState()
    {
        // Only this item's frame is set, so every item's UpdateSelectState must run for the
        // highlight to move from one option to another.
        selectFrame.SetActive(_key == Singleton<GameManager>.Instance.FunAskMgr.AskBaseInfo.curSelectKey);
    }

    private void Awake()
    {
        if (leftCorner == null || percentLabel == null || labContent == null || correctRoot == null
            || askBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("AnswerItem component not bind!");
            }
        }
        EventDelegate.Add(askBtn.onClick, OnSelectSubject);
        string name = gameObject.name;
        // Takes only the final character of the name: an object named OptionC gets key "C".
        _key = name.Substring(name.Length - 1, 1);
    }
    /// <summary>
    /// 同步等待服务器响应
    /// </summary>
    private void OnSelectSubject()
    {
        // Only forwards the key; the selection frame is changed only by UpdateSelectState, not
        // here.
        Singleton<GameManager>.Instance.FunAskMgr.SelectSubject(_key);
    }
    /// <param name="content"></param>
    /// <param name="percent"></param>
    public void InitValue(string content, int percent = 0)
    {
        labContent.text = content;

        FunAskMgr.AskInfo baseInfo = Singleton<GameManager>.Instance.FunAskMgr.AskBaseInfo;
        FunAskMgr.AnswerRound round = baseInfo.round;
        // The correct answer is stored as a key string, so a match needs the object name to end
        // with exactly that character.
        bool isCorrectAnswer = _key == baseInfo.correct;
        // First hides the badge and tick, Second shows the percentage without revealing the tick,
        // and Over also ticks the correct item; any other round leaves the visuals unchanged.
        if (round == FunAskMgr.AnswerRound.First)
        {
            selectFrame.SetActive(false);
            leftCorner.SetActive(false);
            correctRoot.SetActive(false);
        }
        else if (round == FunAskMgr.AnswerRound.Second)
        {
            leftCorner.SetActive(true);
            percentLabel.text = string.Format(LanUtil.GetLanStr(101033), percent);
            SetPercentBackground(isCorrectAnswer);
            correctRoot.SetActive(false);
        }else if (round == FunAskMgr.AnswerRound.Over)
        {
            leftCorner.SetActive(true);
            percentLabel.text = string.Format(LanUtil.GetLanStr(101033), percent);
            SetPercentBackground(isCorrectAnswer);
            correctRoot.SetActive(isCorrectAnswer);
        }
    }

    
    private void SetPercentBackground(bool isCorrect)
    {
        // Red marks the correct answer's badge, and blue marks every other option.
        blueBackground.SetActive(!isCorrect);
        redBackground.SetActive(isCorrect);

    }
}
