/*
 * Drives the board view of a tile-matching minigame: it spawns one CrushItem per layout transform,
 * keeps them in a row/column grid, turns player clicks into swap requests for CrushMgr, and
 * replays the manager's answer as animations. A click selects a tile; a second click on a
 * neighbour animates the exchange, and the new indices are sent only once both moves finish. On
 * success OneStep plays each returned step as clear, drop, score and refill phases, waiting on
 * counters that the tiles' completion events count down. _swapBoomLock blocks clicks from the
 * request until BoomOk releases it, and _booming keeps map refreshes from overwriting tiles
 * mid-animation.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class CrushGameItem : MonoBehaviour
{
    public GameObject itemParentObj;
    public GameObject itemPrefabs;
    /// <summary>
    /// One transform per grid cell, in index order; index i becomes row i / 7 and column i % 7, so
    /// 49 transforms fill rows 0 to 6.
    /// </summary>
    public List<Transform> _crushPostion;
    public OpenClosePanel _openClosePanel;
    public UILabel stepNumLabel;
    public UILabel sourceNumLabel;
    /// <summary>
    /// Tile type that is sent to the manager alone and at once on click, without waiting for a
    /// second, neighbouring tile.
    /// </summary>
    public int specialType;
    private const int RowNum = 7;

    /// <summary>
    /// Cleared, hidden tiles waiting for reuse; OnCrushMapUpdate and ReSetNewItem take them from
    /// the front to fill empty cells.
    /// </summary>
    private List<CrushItem> disableList;

    /// <summary>
    /// Set when a swap or special-tile request starts; while true, clicks are ignored. BoomOk,
    /// FlushCrushMap, OpenRechargeSoulCallBack or the default failure branch clear it.
    /// </summary>
    private bool _swapBoomLock;

    public bool IsInSwapBoom
    {
        get
        {
            return _swapBoomLock;
        }
    }

    /// <summary>
    /// Swap tweens still running; set to 2 per exchange and counted down in OnMoveComplate.
    /// </summary>
    private int _moveCount;

    /// <summary>
    /// True between an accepted neighbour choice and the end of its swap tweens, so the request
    /// goes out only after both tiles have arrived.
    /// </summary>
    private bool _needSendSwap;

    /// <summary>
    /// Pending animations of the current OneStep phase; Boom, Drop and ReSetNewItem set it, and the
    /// tiles' completion events count it down.
    /// </summary>
    private int _animationCount;
    /// <summary>
    /// Pending score-effect flights, set to the clear count in Boom and counted down by
    /// OnSourceFollowComplate.
    /// </summary>
    private int _sourceFollowCount;

    private List<int> dropColTemp;
    private bool _isClose;
    /// <summary>
    /// True while a result is being animated; OnCrushMapUpdate then refreshes only the labels so
    /// the grid keeps matching the tiles in flight.
    /// </summary>
    private bool _booming;
    //行，列
    private GridInfo[,] itemArr = new GridInfo[2 * RowNum, RowNum];

    /// <summary>
    /// Tiles picked by the player in click order; holds at most two.
    /// </summary>
    private List<CrushItem> _choiceList = new List<CrushItem>();
    private List<int> _sendChosiceList = new List<int>();

    /// <summary>
    /// One grid cell: its current tile (null while empty or while a tile moves into it), the cell's
    /// fixed home position taken from the tile created there in Awake, and its cell index.
    /// </summary>
    public class GridInfo
    {
        public CrushItem item;
        public Vector3 postion;
        public int index;

        public GridInfo(CrushItem i, int index)
        {
            item = i;
            postion = i.Postion;
            this.index = index;
        }

        public override string ToString()
        {
            return string.Format(" index -> {2},item is null -> {0} , postion -> {1}", item == null, postion, index);
        }
    }

    private void Awake()
    {
        // A missing binding is only logged in debug builds; setup continues regardless.
        if (itemParentObj == null || itemPrefabs == null ||
            _crushPostion.Count == 0 || _openClosePanel == null ||
            stepNumLabel == null || sourceNumLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CrushGameItem component not bind!");
            }
        }

        CrushMgr crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        crushMgr.OnCrushMapUpdateEvent += OnCrushMapUpdate;
        crushMgr.OnSwapeResultEvent += OnSwapeResult;
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelClose;

        disableList = new List<CrushItem>();
        dropColTemp = new List<int>();
        for (int i = 0; i < _crushPostion.Count; i++)
        {
            Transform tran = _crushPostion[i];
            GameObject item = NGUITools.AddChild(itemParentObj, itemPrefabs);
            item.transform.localPosition = tran.localPosition;
            CrushItem cit = item.GetComponent<CrushItem>();
            // Assigning Index also sets row and column, e.g. 23 gives row 3, column 2, which is
            // the cell the GridInfo below is stored at.
            cit.Index = i;
            cit.sourcePoint = sourceNumLabel.transform;

            //行，列
            itemArr[cit.RowIdex, cit.ColumnIndex] = new GridInfo(cit, i);
            cit.OnClickBtnEvent += OnClickBtn;
            cit.OnMoveComplateEvent += OnMoveComplate;
            cit.OnDropComplateEvent += OnDropComplate;
            cit.OnBoomComplateEvent += OnBoomComplate;
            cit.OnNewRestComplateEvent += OnNewRestComplate;
            cit.OnSourceFollowComplateEvent += OnSourceFollowComplate;
        }
        // Only the labels are filled here; tiles get their sprites when OnCrushMapUpdate runs with
        // the panel open.
        CrushMgr.CrushInfo info = crushMgr.CrushInfomation;
        stepNumLabel.text = info._stepNum.ToString();
        sourceNumLabel.text = info._score.ToString();
    }

    private void OnDestroy()
    {
        CrushMgr crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        crushMgr.OnCrushMapUpdateEvent -= OnCrushMapUpdate;
        crushMgr.OnSwapeResultEvent -= OnSwapeResult;
    }

    private void OnPanelOpenStart(object param)
    {
        OnCrushMapUpdate();
        CrushMgr.CrushInfo info = Singleton<GameManager>.Instance.CrushMgr.CrushInfomation;
        stepNumLabel.text = info._stepNum.ToString();
        sourceNumLabel.text = info._score.ToString();
    }

    /// <summary>
    /// Forces each tile listed in the map to finish or cancel its tweens and timers; the completion
    /// handlers this triggers still update the grid and counters.
    /// </summary>
    private void OnPanelClose()
    {
        _choiceList.Clear();
        CrushMgr crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        List<int> crushInfo = crushMgr.CrushInfomation._mapInfo;
        for (int i = 0; i < crushInfo.Count; i++)
        {
            int blockId = crushInfo[i];
            //行，列
            int row = i / RowNum;
            int col = i % RowNum;
            if (itemArr[row, col].item != null)
            {
                itemArr[row, col].item.Close();
            }
        }
    }

    public void SetIsClose(bool isClose)
    {
        _isClose = isClose;
    }

    /// <summary>
    /// The bool lets this serve as an alert callback; it is ignored, and the board is reloaded and
    /// unlocked whatever the answer.
    /// </summary>
    private void FlushCrushMap(bool ok = true)
    {
        OnCrushMapUpdate();
        _swapBoomLock = false;
    }

    /// <summary>
    /// Copies the manager's map onto the tiles: entry i goes to row i / 7, column i % 7, and its
    /// value picks both the sprite and the tile type.
    /// </summary>
    public void OnCrushMapUpdate()
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        CrushMgr.CrushInfo info = Singleton<GameManager>.Instance.CrushMgr.CrushInfomation;

        sourceNumLabel.text = info._score.ToString();
        stepNumLabel.text = info._stepNum.ToString();

        if (_booming)
        {
            return;
        }
        List<int> crushMapInfo = info._mapInfo;
        for (int i = 0; i < crushMapInfo.Count; i++)
        {
            int blockId = crushMapInfo[i];
            //行，列
            int row = i / RowNum;
            int col = i % RowNum;
            // An empty cell takes the first hidden tile; if none are left the refresh stops here,
            // leaving later cells unchanged.
            if (itemArr[row, col].item == null)
            {
                if (disableList.Count == 0)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarningFormat("some crushItem is null but disableList is empty!");
                    }
                    return;
                }

                itemArr[row, col].item = disableList[0];
                disableList.RemoveAt(0);
            }
            itemArr[row, col].item.initValue(string.Format("ico_xiaoxiaole{0}", blockId), blockId, sourceNumLabel.transform);
        }
    }

    /// <summary>
    /// The tile took its new index in MoveTo, so storing it at its own row and column completes the
    /// exchange in the grid.
    /// </summary>
    private void OnMoveComplate(CrushItem item)
    {
        _moveCount--;
        itemArr[item.RowIdex, item.ColumnIndex].item = item;
        // Both tweens done: a forward swap sends the request, while a swap-back ends the
        // failed-result animation and reloads the map.
        if (_moveCount == 0 && _needSendSwap)
        {
            _needSendSwap = false;
            GetSwapeList();
            Singleton<GameManager>.Instance.CrushMgr.SendSwapMessage(_sendChosiceList);
        }
        else if (_moveCount == 0 && _booming)
        {
            _booming = false;
            OnCrushMapUpdate();
        }
    }

    /// <summary>
    /// After the exchange the chosen tiles hold each other's indices, so picking 3 then 4 sends [4,
    /// 3]; a special tile sends its own single index.
    /// </summary>
    private void GetSwapeList()
    {
        _sendChosiceList.Clear();
        for (int i = 0; i < _choiceList.Count; i++)
        {
            _sendChosiceList.Add(_choiceList[i].Index);
        }
    }

    private void OnClickBtn(CrushItem cur)
    {
        if (_swapBoomLock)
        {
            return;
        }
        if (_isClose)
        {
            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            alertMgr.OpenYesPanel(LanUtil.GetLanStr(4373), GoHome, null);
            return;
        }
        SetSwapChoice(cur);
    }

    private void GoHome(bool ok)
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.CrushPanel);
        }
    }

    private void OnSwapeResult(CrushMgr.SwapeResult result)
    {
        //处理行动力
        CrushMgr mgr = Singleton<GameManager>.Instance.CrushMgr;
        stepNumLabel.text = mgr.CrushInfomation._stepNum.ToString();

        // _booming is set before the branch, so BoomOk waits. On a failed swap it is cleared once
        // the swap-back has settled, or at once when no tiles move back.
        _booming = true;
        if (result == CrushMgr.SwapeResult.Success)
        {
            List<PopStepInfo> stepList = Singleton<GameManager>.Instance.CrushMgr.SwapeResultStepList;
            StartCoroutine(OneStep(stepList));
        }
        else
        {
            // The tiles still sit in each other's cells, so repeating the exchange returns them;
            // with fewer than two chosen, as for a special tile, nothing moves.
            ShowSwapBackEffect();
            if (_moveCount == 0)
            {
                _booming = false;
            }
            _choiceList.Clear();
            switch (result)
            {
                // Out of steps: the lock stays until the player answers the offer through
                // OpenRechargeSoulCallBack.
                case CrushMgr.SwapeResult.StepLess:
                    AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
                    alertMgr.OpenYesOrNoPanel(LanUtil.GetLanStr(101111), OpenRechargeSoulCallBack, LanUtil.GetLanStr(2104), null, true);
                    break;
                case CrushMgr.SwapeResult.Faild:
                    FlushCrushMap();
                    break;
                default:
                    _swapBoomLock = false;
                    break;
            }
        }
        // BoomOk starts waiting right away; the refresh that follows touches only labels while
        // _booming is still true.
        StartCoroutine(BoomOk());
        OnCrushMapUpdate();
    }

    private void OpenRechargeSoulCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            alertMgr.OpenRechargeSoul(0);
        }
        _swapBoomLock = false;
    }

    /// <summary>
    /// Once _booming drops: if the manager reports IsDie, the lock holds until the player confirms
    /// and FlushCrushMap reloads; otherwise clicks are allowed again. The score label ends on the
    /// manager's value.
    /// </summary>
    private IEnumerator BoomOk()
    {
        while (_booming)
        {
            yield return null;
        }
        _choiceList.Clear();
        if (Singleton<GameManager>.Instance.CrushMgr.IsDie)
        {
            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            alertMgr.OpenYesPanel(LanUtil.GetLanStr(101113), FlushCrushMap, LanUtil.GetLanStr(2109));
        }
        else
        {
            _swapBoomLock = false;
        }
        sourceNumLabel.text = Singleton<GameManager>.Instance.CrushMgr.CrushInfomation._score.ToString();
    }

    /// <summary>
    /// The displayed score is parsed and raised by each step's AddScore, e.g. 120 with steps adding
    /// 30 and 50 shows 150, then 200.
    /// </summary>
    private IEnumerator OneStep(List<PopStepInfo> stepList)
    {
        int sourceTemp = int.Parse(sourceNumLabel.text);

        _animationCount = 0;
        for (int i = 0; i < stepList.Count; i++)
        {
            PopStepInfo info = stepList[i];
            // Each phase waits for its counter to reach zero: clears, then drops, then the cleared
            // tiles' score flights, then refills.
            Boom(info.GetClearElementIndexList());
            while (_animationCount > 0)
            {
                yield return null;
            }
            Drop();
            while (_animationCount > 0)
            {
                yield return null;
            }
            while (_sourceFollowCount > 0)
            {
                yield return null;
            }
            sourceTemp = sourceTemp + info.AddScore;
            sourceNumLabel.text = sourceTemp.ToString();
            ReSetNewItem(info.GetGeneratedElementList());
            while (_animationCount > 0)
            {
                yield return null;
            }
        }
        _booming = false;
    }

    /// <summary>
    /// Needs at least as many hidden tiles as generated elements. ShowAtPostion raises the refill
    /// event synchronously, so _animationCount is back to zero by the end of the loop.
    /// </summary>
    private void ReSetNewItem(List<PopElementInfo> list)
    {
        _animationCount = list.Count;
        for (int i = 0; i < list.Count; i++)
        {
            PopElementInfo info = list[i];
            CrushItem item = disableList[0];
            item.ReSetInfo(info);
            itemArr[item.RowIdex, item.ColumnIndex].item = item;
            item.ShowAtPostion(itemArr[item.RowIdex, item.ColumnIndex].postion);
            disableList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Sorting puts the highest index first, so the first hidden tile met per column is its lowest
    /// cleared cell; the column is scanned upward from there and each tile drops to the lowest
    /// empty cell below it. Example: column 2 cleared at rows 4 and 5, row 6 filled: row 3 drops to
    /// 5, row 2 to 4, row 1 to 3, row 0 to 2, leaving rows 0 and 1 for ReSetNewItem.
    /// </summary>
    private void Drop()
    {
        _animationCount = 0;
        dropColTemp.Clear();
        //补位置
        disableList.Sort(SortDisabale);
        for (int i = 0; i < disableList.Count; i++)
        {
            CrushItem item = disableList[i];
            if (!dropColTemp.Contains(item.ColumnIndex))
            {
                dropColTemp.Add(item.ColumnIndex);
            }
            else
            {
                continue;
            }
            for (int rowIndex = item.RowIdex - 1; rowIndex >= 0; rowIndex--)
            {
                if (itemArr[rowIndex, item.ColumnIndex].item != null)
                {
                    CrushItem curMoveItem = itemArr[rowIndex, item.ColumnIndex].item;
                    itemArr[rowIndex, item.ColumnIndex].item = null;
                    int dropRowId = FindeDropRowId(rowIndex, item.ColumnIndex);
                    // A result of -1 ends the whole pass, so later columns are not dropped.
                    if (dropRowId == -1)
                    {
                        if (Global.DEBUG)
                        {
                            Debug.LogWarningFormat("can not drop!");
                        }
                        return;
                    }
                    // DropTo gives the tile the target cell's index; the grid is updated right
                    // after.
                    _animationCount++;
                    GridInfo info = itemArr[dropRowId, item.ColumnIndex];
                    curMoveItem.DropTo(info.postion, info.index);
                    itemArr[dropRowId, item.ColumnIndex].item = curMoveItem;
                }
            }
        }
    }

    /// <summary>
    /// Descending by Index: the larger index comes first.
    /// </summary>
    private int SortDisabale(CrushItem left, CrushItem right)
    {
        return left.Index > right.Index ? -1 : 1;
    }

    private void OnDropComplate()
    {
        _animationCount--;
    }

    private void OnBoomComplate()
    {
        _animationCount--;
    }

    private void OnNewRestComplate()
    {
        _animationCount--;
    }

    private void OnSourceFollowComplate()
    {
        _sourceFollowCount--;
    }

    /// <summary>
    /// Walks down from the next row and returns the last empty cell before the first occupied one,
    /// or -1 if the next cell is occupied; only rows below 7 are checked.
    /// </summary>
    private int FindeDropRowId(int row, int col)
    {
        int lastIndex = -1;
        for (int j = row + 1; j < RowNum; j++)
        {
            if (itemArr[j, col].item == null)
            {
                lastIndex = j;
            }
            else
            {
                break;
            }
        }
        return lastIndex;
    }

    /// <summary>
    /// Cleared tiles leave the grid at once and queue for reuse; both counters start at the clear
    /// count and are counted down by OnBoomComplate and OnSourceFollowComplate.
    /// </summary>
    private void Boom(List<int> boomList)
    {
        _animationCount = boomList.Count;
        _sourceFollowCount = _animationCount;
        for (int i = 0; i < boomList.Count; i++)
        {
            int index = boomList[i];
            int rowIndex = index / RowNum;
            int col = index % RowNum;
            CrushItem item = itemArr[rowIndex, col].item;
            itemArr[rowIndex, col].item = null;
            item.Boom();
            disableList.Add(item);
        }
    }

    private void ShowSwapEffect()
    {
        if (_choiceList.Count != 2)
        {
            return;
        }

        _moveCount = 2;
        DeleteItemInMove();

        Vector3 tempPostion = _choiceList[0].Postion;
        int tempIndex = _choiceList[0].Index;
        _choiceList[0].MoveTo(_choiceList[1].Postion, _choiceList[1].Index, true);
        _choiceList[1].MoveTo(tempPostion, tempIndex);
    }

    /// <summary>
    /// Same exchange as ShowSwapEffect, applied to tiles already in each other's cells.
    /// </summary>
    private void ShowSwapBackEffect()
    {
        if (_choiceList.Count != 2)
        {
            return;
        }

        _moveCount = 2;
        DeleteItemInMove();

        Vector3 tempPostion = _choiceList[0].Postion;
        int tempIndex = _choiceList[0].Index;
        _choiceList[0].MoveTo(_choiceList[1].Postion, _choiceList[1].Index, true);
        _choiceList[1].MoveTo(tempPostion, tempIndex);
    }

    /// <summary>
    /// Empties the chosen cells before the tweens so OnMoveComplate can refill each with the tile
    /// that arrives.
    /// </summary>
    private void DeleteItemInMove()
    {
        for (int i = 0; i < _choiceList.Count; i++)
        {
            CrushItem item = _choiceList[i];
            itemArr[item.RowIdex, item.ColumnIndex].item = null;
        }
    }

    /// <summary>
    /// A tile of specialType is sent alone and at once. Otherwise the first click stores a tile, a
    /// repeat click on it is ignored, a neighbour starts the swap, and any other tile becomes the
    /// new single choice.
    /// </summary>
    public void SetSwapChoice(CrushItem item)
    {
        if (item.Type == specialType)
        {
            _choiceList.Clear();
            _choiceList.Add(item);
            _swapBoomLock = true;
            GetSwapeList();
            Singleton<GameManager>.Instance.CrushMgr.SendSwapMessage(_sendChosiceList);
            return;
        }

        if (_choiceList.Count == 0)
        {
            _choiceList.Add(item);
        }
        else if (_choiceList.Count == 1)
        {
            if (_choiceList[0].Index == item.Index)
            {
                return;
            }

            _choiceList.Add(item);
            if (isExchangeElement())
            {
                _needSendSwap = true;
                _swapBoomLock = true;
                ShowSwapEffect();
            }
            else
            {
                _choiceList.Clear();
                _choiceList.Add(item);
            }
        }
    }

    /// <summary>
    /// True only for exactly two chosen tiles that Isneighbor accepts.
    /// </summary>
    private bool isExchangeElement()
    {
        if (_choiceList.Count != 2)
        {
            return false;
        }

        return _choiceList[0].Isneighbor(_choiceList[1]);
    }
}
