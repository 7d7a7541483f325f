/*
 * Shows the reward items for one VIP level and whether they can be claimed. The VIP level arrives
 * as the OpenClosePanel open parameter. UpdateGift then reads that level's config and grows a pool
 * of icons cloned from the template, which is itself the first pooled entry. It fills or hides
 * each icon and names it by index, so the grid's custom sort keeps config order. UpdateGiftState
 * sets one of three claim states from the player's current VIP level and claim record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class VipGiftPanel : MonoBehaviour
{
    public UILabel titleLab;
    public UIGrid grid;
    public ItemIconInfo templateItem;
    public GameObject waitGiftObj;
    public GameObject canGiftObj;
    public GameObject receviedGiftObj;
    public UIButton getGiftBtn;

    private List<ItemIconInfo> _itemList = new List<ItemIconInfo>();
    private int _vipLv;
    private OpenClosePanel _openClose;

	private void Awake()
    {
		if (titleLab == null
            || grid == null
            || templateItem == null
            || waitGiftObj == null
            || canGiftObj == null
            || receviedGiftObj == null
            || getGiftBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("VipGiftPanel bind error");

            return; 
        }
        
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        
        // The template is the first pool slot, so it shows the first gift instead of staying
        // hidden; the pool never shrinks.
        _itemList.Add(templateItem);
        
        // With Custom sorting, Reposition orders children through SortItem, which uses the index
        // names set in UpdateGift.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = SortItem;
    }

    void OnOpenStart(object param)
    {
        // The open parameter must be a boxed int; unboxing any other type throws
        // InvalidCastException.
        _vipLv = (int)param;
        UpdateGift();
    }

    private void UpdateGift()
    {
        VipLevelConfig config = Singleton<ConfigManager>.Instance.VipLevelConfig.GetConfigById(_vipLv);
        titleLab.text = LanUtil.GetLanStr(config.GiftTitle);

        // init item
        if (_itemList.Count < config.GiftItem.Length)
        {
            // Only the shortfall is cloned: with 1 pooled icon and 4 gifts, 3 clones are made.
            int extendCount = config.GiftItem.Length - _itemList.Count;
            Transform templateTrans = templateItem.transform;
            Transform parent = grid.transform;

            for (int i=0; i<extendCount; i++)
            {
                ItemIconInfo instance = UnityEngine.Object.Instantiate(templateItem, templateTrans.position, templateTrans.rotation) as ItemIconInfo;
                Transform instanceTrans = instance.transform;
                instanceTrans.parent = parent;
                instanceTrans.localScale = Vector3.one;
                instanceTrans.localRotation = templateTrans.localRotation;

                _itemList.Add(instance);
            }
        }

        for (int i=0; i<_itemList.Count; i++)
        {
            ItemIconInfo info = _itemList[i];

            if (i < config.GiftItem.Length)
            {
                info.gameObject.SetActive(true);
                Gift model = config.GiftItem[i];
                info.SetItem(model.id, model.count, null, 0);
            }
            else
            {
                // Extra icons from a level with more gifts are hidden, not destroyed, so they can
                // be reused.
                info.gameObject.SetActive(false);
            }

            // Names are index strings so SortItem can order them numerically, putting "10" after
            // "9" rather than after "1".
            info.name = i.ToString();
        }

        grid.Reposition();

        UpdateGiftState();
    }


    public void UpdateGiftState()
    {
        VipMgr mgr = GameManager.Instance.VipMgr;
        // Below the level, the panel shows waiting. At or above it, the panel shows received if
        // the gift is already claimed, otherwise claimable. The button is enabled only in the
        // claimable state.
        if (mgr.CurVipLv < _vipLv)
        {
            waitGiftObj.SetActive(true);
            canGiftObj.SetActive(false);
            receviedGiftObj.SetActive(false);
            getGiftBtn.isEnabled = false;
        }
        else
        {
            waitGiftObj.SetActive(false);
            if (mgr.CheckVipGiftGetted(_vipLv))
            {
                canGiftObj.SetActive(false);
                receviedGiftObj.SetActive(true);
                getGiftBtn.isEnabled = false;
            }
            else
            {
                canGiftObj.SetActive(true);
                receviedGiftObj.SetActive(false);
                getGiftBtn.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// 排序比较
    /// </summary>
    private static int SortItem(Transform a, Transform b)
    {
        // Convert.ToInt32 throws FormatException for a name that is not a number, so every sorted
        // child must carry an index name.
        int indexA = Convert.ToInt32(a.name);
        int indexB = Convert.ToInt32(b.name);
        return indexA.CompareTo(indexB);
    }

    
    public void OnGetGift()
    {
        VipMgr mgr = GameManager.Instance.VipMgr;
        // Skips the request when the gift is already recorded as claimed, so a repeated tap sends
        // nothing.
        if (mgr.CheckVipGiftGetted(_vipLv) == false)
        {
            mgr.ReqGetVipReward(_vipLv);
        }
    }

    /// <summary>
    /// The level from the most recent panel open.
    /// </summary>
    public int VipLv { get{ return _vipLv; } }

}
