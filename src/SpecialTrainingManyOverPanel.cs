/*
 * Reveals the results of a repeated training run one row at a time, then unlocks the buttons to
 * finish or to train again. Opening the panel first hides every row, disables both buttons and
 * raises the input mask. When the open animation finishes, the first row is shown at once and a
 * timer drives further calls to UpdateAttributeContent, each showing the entry at _showIndex. The
 * call that finds every entry already shown switches to the over state, which re-enables the
 * buttons and drops the mask. Row objects are cloned from tempItem on demand and kept in
 * _itemList, so later openings reuse them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialTrainingManyOverPanel : MonoBehaviour
{
    public UIButton endTrainingBtn;
    public UIButton againTrainingBtn;
    public UIGrid btnGrid;                                          // 放按钮的grid
    public UIScrollView uIScrollView;                               // 放属性的滚动区域
    public UITable contentTable;                                    // 放属性的具体控件
    public UICenterOnChild centerOnChild;
    public OneTimeEffect perfectEffect;
    public float delayTime;
    public SpecialTrainingOverAttributeItem tempItem;
    public OpenClosePanel confirmPanel;
    public SpecialTrainingPanel trainingPanel;
    private TimerEvent _timerEvent;
    private int _showIndex;
    private OpenClosePanel _openClose;
    private TrainingBuffInfo tempBuffInfo;
    private SpecialTrainingOverAttributeItem _attributeItem;
    // data
    private List<SpecialTrainingOverAttributeItem> _itemList = new List<SpecialTrainingOverAttributeItem>();
    
    /// <summary>
    /// If any checked reference is unbound, setup stops before the open/close events and button
    /// clicks are hooked, so the panel never reacts afterwards.
    /// </summary>
    void Awake()
    {
        // check component bind
        if (endTrainingBtn == null || againTrainingBtn == null || btnGrid == null || uIScrollView == null || contentTable == null || centerOnChild == null
            || perfectEffect == null || tempItem == null || confirmPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialTrainingManyOverPanel bind error");
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenPanelStart;
        _openClose.OnOpenFinishedEvent += OnOpenPanelFinish;
        _openClose.OnCloseFinishedEvent += OnClosePanelFinish;
        EventDelegate.Add(endTrainingBtn.onClick, OnEndTraining);
        EventDelegate.Add(againTrainingBtn.onClick, OnAgainTraining);
    }

    void Start()
    {
        // tempItem serves only as the template for cloned rows and stays hidden itself.
        tempItem.gameObject.SetActive(false);
    }

    void OnOpenPanelStart(object param)
    {
        // Resetting the cursor makes each opening replay the list from its first entry.
        _showIndex = 0;
        SetTrainingOverState(false);
    }

    void OnOpenPanelFinish()
    {
        SpecialTrainingMgr specialTrainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        ManyTimesCharacterTrainingInfo trainingInfo = specialTrainingMgr.CurCharacterManyTraining;       
        // One buff info object is shared by every row; it starts at level 0 and
        // UpdateAttributeContent overwrites its level for each entry before handing it to a row.
        tempBuffInfo = new TrainingBuffInfo(trainingInfo.BuffId, 0, SpecialTrainingMgr.GetTrainingMaxPercent(trainingInfo.CharacterId, trainingInfo.BuffId));
        UpdateAttributeContent();
        uIScrollView.ResetPosition();
        perfectEffect.PlayEffect();
        // A timer left from an earlier opening is cancelled before the new one is made, so two
        // reveal sequences never run at once.
        CleanTimer();
        // The timer is given the entry count. Together with the call above, UpdateAttributeContent
        // needs Count calls to show every entry and one more to reach the over state.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(delayTime, UpdateAttributeContent, CompleteShow, trainingInfo.trainingList.Count, -1f, TimeType.Unscaled);
    }

    void OnClosePanelFinish()
    {
        // If the panel closes before the reveal ends, the mask raised by
        // SetTrainingOverState(false) would otherwise stay up.
        if (Singleton<UIManager>.Instance.IsPanelOpend(PanelType.InputMaskPanel))
            Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel, false);
    }

    // 清除计时器
    void CleanTimer()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    // 关闭延时显示
    void CompleteShow()
    {
        // 计时器
        CleanTimer();
    }  

    /// <summary>
    /// Shows at most one more entry per call, then lays out and focuses the rows shown so far. The
    /// training list must not be empty, because the focus step reads the row at _showIndex - 1.
    /// </summary>
    void UpdateAttributeContent()
    {
        SpecialTrainingMgr specialTrainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        ManyTimesCharacterTrainingInfo trainingInfo = specialTrainingMgr.CurCharacterManyTraining;       
        List<OnceSpecialTrainingInfo> trainingList = trainingInfo.trainingList;

        // 更新属性显示
        if (_showIndex < trainingList.Count)
        {
            _attributeItem = GetAttributeItem(_showIndex);
            // With entry levels 3 and 5, the first row shows level 3 and the second level 5, both
            // with the same buff id and max percent.
            tempBuffInfo.Level = trainingList[_showIndex].Level;
            _attributeItem.UpdateTrainingAttribute(_showIndex, trainingInfo.CharacterId, tempBuffInfo, trainingList[_showIndex].CrossBomb);
            _showIndex++;
        }
        else
        {
            // This runs only once _showIndex equals the count, which is the call after the last
            // row appears.
            SetTrainingOverState(true);        
        }
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < _showIndex; i++)
        {
            // Earlier entries get a larger y. With 3 entries, rows 0, 1 and 2 get y 3, 2 and 1.
            pos.y = trainingList.Count - i;
            _itemList[i].transform.localPosition = pos;       
        }

        contentTable.Reposition();
        // The scroll view is centred on the newest row, so each new result scrolls into view.
        centerOnChild.FocusOn(_itemList[_showIndex - 1].transform, Vector3.zero, true, true);
    }

    /// <summary>
    /// Returns the pooled row for this index, or clones the template as a child of the content
    /// table and adds it to the pool. Either way the row is activated before it is returned.
    /// </summary>
    SpecialTrainingOverAttributeItem GetAttributeItem(int index)
    {
        SpecialTrainingOverAttributeItem item = null;
        if (index < _itemList.Count)
        {
            item = _itemList[index];
        }
        else
        {
            Transform trans = tempItem.transform;
            item = Object.Instantiate(tempItem, trans.position, trans.rotation) as SpecialTrainingOverAttributeItem;
            item.transform.parent = contentTable.transform;
            // Changing transform.parent keeps the world transform, so the template's local scale
            // is copied onto the clone afterwards.
            item.transform.localScale = trans.localScale;
            _itemList.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    /// <summary>
    /// false hides all pooled rows, leaves the again button visible but disabled, disables the end
    /// button and opens the input mask while the reveal runs. true enables both buttons and closes
    /// the mask. The grid is re-laid out because button visibility may have changed.
    /// </summary>
    void SetTrainingOverState(bool isOver)
    {
        // 训练结束
        if (!isOver)
        {
            // 初始化属性状态
            for (int i = 0; i < _itemList.Count; i++)
                _itemList[i].gameObject.SetActive(false);

            againTrainingBtn.gameObject.SetActive(true);
            againTrainingBtn.isEnabled = false;
            endTrainingBtn.isEnabled = false;
            Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
        }
        else
        {
            againTrainingBtn.isEnabled = true;
            // Training again is offered only while the current many-training has not exceeded its
            // max value.
            againTrainingBtn.gameObject.SetActive(!Singleton<GameManager>.Instance.SpecialTrainingMgr.IsCurManyTrainingExceedMaxValue());
            endTrainingBtn.isEnabled = true;
            Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel, false);
        }
        btnGrid.repositionNow = true;
    }

    private void OnEndTraining()
    {
        Singleton<GameManager>.Instance.SpecialTrainingMgr.FinishManyTraining();
    }

    private void OnAgainTraining()
    {
        // This panel closes, and the restart, including any error message or panel switch, is left
        // to the main training panel.
        _openClose.Close(false);
        trainingPanel.RestratManyTraining();
    }   
}
