/*
 * Lets the player pick how many of one owned item to break down into another item.
 * SetDecomposeItem resets the count to 1 and caps it at the owned count, at least 1. It also reads
 * the decompose config for the received item and builds the description from both item names and
 * the per-unit yield. UpdateDecomposeInfo recomputes the total yield on every count change.
 * OnDecompose checks that total against the stack limit before sending the request. The slider and
 * buttons change the count as in the compose panel.
 */
using UnityEngine;


//  桓雄分解面板
[RequireComponent(typeof(OpenClosePanel))]
public class ItemDecomposePanel : MonoBehaviour
{
    //bind data
    public ItemIconInfo materialItem;
    public ItemIconInfo decomposeTargetItem;

    public UILabel decomposeDescLab;
    public UILabel decomposeCountLab;
    public UISlider decomposeSlider;
    public UIButton addCountBtn;
    public UIButton reduceCountBtn;
    public UIButton decomposeBtn;



    //private
    private int _decomposeCount;
    private int _maxDecomposeCount;
    private int _decomposeItemId;
    private int _newItemId;
    private int _newCount;


    //接口
    void Awake()
    {
        if (materialItem == null || decomposeTargetItem == null || decomposeDescLab == null ||
            decomposeCountLab == null || decomposeSlider == null || addCountBtn == null ||
            reduceCountBtn == null|| decomposeBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("ItemDecomposePanel bind error");

            return;
        }

        EventDelegate.Add(decomposeSlider.onChange, OnSlider);
        EventDelegate.Add(addCountBtn.onClick, OnAddCount);
        EventDelegate.Add(reduceCountBtn.onClick, OnReduceCount);
        EventDelegate.Add(decomposeBtn.onClick, OnDecompose);
    }

    //外部接口 设置要分解的物品
    public void SetDecomposeItem(int itemId)
    {
        _decomposeItemId = itemId;
        _decomposeCount = 1;
        // The cap is the owned count, so the slider spans everything held; with none owned the cap
        // stays 1.
        _maxDecomposeCount = Mathf.Max(1, Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId));

        ConfigManager config = Singleton<ConfigManager>.Instance;

        ItemDecomposeConfig cfg = config.ItemDecomposeConfig.GetConfigById(_decomposeItemId);
        _newItemId = cfg.DecompositionReceiveItem.itemId;
        string lostItemName = LanUtil.GetLanStr(config.Item.GetConfigById(_decomposeItemId).ItemName);
        string gotItemName = LanUtil.GetLanStr(config.Item.GetConfigById(cfg.DecompositionReceiveItem.itemId).ItemName);
        // The format arguments are, in order, the consumed item's name, the per-unit yield and the
        // received item's name.
        decomposeDescLab.text = string.Format(LanUtil.GetLanStr(103201), lostItemName, cfg.DecompositionReceiveItem.itemCount, gotItemName);

        UpdateDecomposeInfo();
    }

    //刷新物品分解信息
    void UpdateDecomposeInfo()
    {
        //new items
        ItemDecomposeConfig cfg = Singleton<ConfigManager>.Instance.ItemDecomposeConfig.GetConfigById(_decomposeItemId);
        // Total yield, kept for the stack check in OnDecompose: decomposing 4 with a yield of 3
        // each gives 12.
        _newCount = _decomposeCount * cfg.DecompositionReceiveItem.itemCount;
        decomposeTargetItem.SetItem(cfg.DecompositionReceiveItem.itemId, _newCount);

        //刷新数量与滑条
        decomposeCountLab.text = _decomposeCount.ToString();
        materialItem.SetItemEx(_decomposeItemId, _decomposeCount);
        decomposeSlider.value = (float)_decomposeCount / _maxDecomposeCount;
    }

    //滑动滑条事件
    void OnSlider()
    {
        // Same mapping as the compose panel: a value of 0.5 with 7 owned gives RoundToInt(3.5) =
        // 4, and never less than 1.
        _decomposeCount = Mathf.Max(1, Mathf.RoundToInt(decomposeSlider.value * _maxDecomposeCount));

        UpdateDecomposeInfo();
    }

    //数量加按钮事件
    void OnAddCount()
    {
        if (_decomposeCount == _maxDecomposeCount)
            return;

        _decomposeCount++;
        UpdateDecomposeInfo();
    }

    //数量减按钮事件
    void OnReduceCount()
    {
        if (_decomposeCount <= 1)
            return;

        _decomposeCount--;
        UpdateDecomposeInfo();
    }

    //请求物品分解
    void OnDecompose()
    {
        GameManager game = Singleton<GameManager>.Instance;
        // The limit is checked for the received item and amount, not for the item being consumed.
        if (game.ItemMgr.IsExceedMaxCount(_newItemId, _newCount))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103203));
            return;
        }
        if (!game.ReactorMgr.ReqReactor(ReactorType.Decompose, _decomposeItemId, _decomposeCount))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103202));
        }
    }


    //外部属性
    public int DecomposeItemId { get { return _decomposeItemId; } }
}
