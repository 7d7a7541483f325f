/*
 * Lets the player pick how many of one item to compose, then requests the compose. SetComposeItem
 * resets the count to 1 and sets the cap from ReactorMgr's max compose count, at least 1. The
 * slider and the plus and minus buttons change that shared count. Each change goes through
 * UpdateComposeInfo, which scales every material's required amount by the count and redraws the
 * label and slider. OnCompose checks the stack limit before sending the request.
 */
using UnityEngine;
using System.Collections.Generic;

//  桓雄合成面板
[RequireComponent(typeof(OpenClosePanel))]
public class ItemComposePanel : MonoBehaviour
{
    //bind data
    public List<ItemIconInfo> materialItemList;
    public ItemIconInfo composeItem;

    public UILabel composeCountLab;
    public UISlider composeCountSlider;
    public UIButton addCountBtn;
    public UIButton reduceCountBtn;
    public UIButton composeBtn;



    //private
    private int _composeCount;
    private int _maxComposeCount;
    private int _composeItemId;


    //接口
    void Awake()
    {
        if (composeItem == null || composeCountLab == null || composeCountSlider == null ||
            addCountBtn == null || reduceCountBtn == null || composeBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("ItemComposePanel bind error");
            
            return;
        }

        EventDelegate.Add(composeCountSlider.onChange, OnSlider);
        EventDelegate.Add(addCountBtn.onClick, OnAddCount);
        EventDelegate.Add(reduceCountBtn.onClick, OnReduceCount);
        EventDelegate.Add(composeBtn.onClick, OnCompose);
    }

    //外部接口 设置要合成的物品
    public void SetComposeItem(int itemId)
    {
        _composeItemId = itemId;
        _composeCount = 1;
        // The floor of 1 keeps the slider ratio's divisor non-zero even when nothing can be
        // composed.
        _maxComposeCount = Mathf.Max(1, ReactorMgr.GetMaxComposeCount(_composeItemId));

        UpdateComposeInfo();
    }

    //刷新物品合成信息
    void UpdateComposeInfo()
    {
        // Zero is the field's default before SetComposeItem runs, so there is nothing to look up.
        if (_composeItemId == 0)
            return;

        ItemComposeConfig config = Singleton<ConfigManager>.Instance.ItemComposeConfig.GetConfigById(_composeItemId);
        if (config == null)
            return;

        int count = config.SynthesisNeedItem.Length;
        RewardItem[] needItems = config.SynthesisNeedItem;
        // Slots beyond the config's ingredient count are hidden, and ingredients beyond the slot
        // count are not shown.
        for (int i = 0; i < materialItemList.Count; i++)
        {
            if (i < count)
            {
                materialItemList[i].gameObject.SetActive(true);
                materialItemList[i].SetItemEx(needItems[i].itemId, needItems[i].itemCount*_composeCount);
            }
            else
            {
                materialItemList[i].gameObject.SetActive(false);
            }
        }


        //显示合成物的信息
        composeItem.SetItem(_composeItemId, _composeCount);

        //刷新数量与滑条
        composeCountLab.text = _composeCount.ToString();
        // Maps the count onto the slider's 0..1 range: a count of 3 with a max of 10 gives 0.3.
        composeCountSlider.value = (float)_composeCount / _maxComposeCount;
    }

    //滑动滑条事件
    void OnSlider()
    {
        // Maps the slider back to a count. A value of 0.25 with a max of 10 gives RoundToInt(2.5)
        // = 2, because Unity rounds halves to even. The outer Max keeps the count at 1 or more.
        _composeCount = Mathf.Max(1, Mathf.RoundToInt(composeCountSlider.value * _maxComposeCount));    

        UpdateComposeInfo();
    }

    //数量加按钮事件
    void OnAddCount()
    {
        if (_composeCount == _maxComposeCount)
            return;

        _composeCount++;
        UpdateComposeInfo();
    }

    //数量减按钮事件
    void OnReduceCount()
    {
        if (_composeCount <= 1)
            return;

        _composeCount--;
        UpdateComposeInfo();
    }

    //请求物品合成
    void OnCompose()
    {
        GameManager game = Singleton<GameManager>.Instance;
        
        // The stack-limit check comes first, so no request is sent when the result would exceed
        // it. A false return from ReqReactor shows a different tip.
        if (game.ItemMgr.IsExceedMaxCount(_composeItemId, _composeCount))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103203));
            return;
        }
        
        if (!game.ReactorMgr.ReqReactor(ReactorType.Compose, _composeItemId, _composeCount))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103202));
        }
    }


    //外部属性
    public int ComposeItemId { get { return _composeItemId; } }
}
