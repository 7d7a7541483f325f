/*
 * Shows reward items on a grid of pooled icons one batch at a time: the base batch first, then,
 * after a submit, the extra batch, and then the panel closes. Both UpdateReward overloads copy
 * their input into reusable ValidityRewardItem buffers and pass them to SetRewardInfo.
 * SetRewardInfo stores the effect names and the extra batch, then shows the base batch, or goes
 * straight to OnClickSubmit if that batch is empty. Each shown batch plays the effect at
 * _curEffectIndex and then advances the index. Closing resets the index, drops the stored effects
 * and extras, and runs the close callback.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Start hooks the open-start event of this required component, and OnClickSubmit closes the panel
/// through it.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RewardPanel : MonoBehaviour
{
    public UIGrid itemGrid;
    public ItemIconInfo templet;
    public OneTimeEffect effect;
    public UIScrollView scrollView;

    /// <summary>
    /// Effect names indexed by batch: entry 0 plays with the base batch and entry 1 with the extra
    /// batch. A null array means no effects are played.
    /// </summary>
    private string[] _effectArray;
    private int _curEffectIndex;
    private List<ItemIconInfo> _cacheItemList = new List<ItemIconInfo>();

    /// <summary>
    /// Points at the shared _tmpExtraRewardList buffer. Calling UpdateReward again before a submit
    /// therefore overwrites the extras that are still waiting to be shown.
    /// </summary>
    private List<ValidityRewardItem> _extraRewardList;
    private bool _hasExtraReward;

    /// <summary>
    /// A callback set before the open-start event fires is wiped by OnOpenStartEvent, so it must be
    /// supplied after the panel begins opening.
    /// </summary>
    private Callback OnCloseCallBack;

    private OpenClosePanel _selfOpenClose;

    /// <summary>
    /// Common form for both input item types. Validity is 0 when the source is a RewardItem.
    /// </summary>
    public struct ValidityRewardItem
    {
        public int itemId;
        public int itemCount;
        public int validity;
    }

    private const int TEMPLET_COUNT = 8;
    private const int LATE_OPEN_TIME = 1;

    private List<ValidityRewardItem> _tmpBaseRewardList = new List<ValidityRewardItem>();
    private List<ValidityRewardItem> _tmpExtraRewardList = new List<ValidityRewardItem>();

    private void Start()
    {
        if (itemGrid == null || templet == null || effect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Components not bind properly!");
            }
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnOpenStartEvent;
        Transform gridTransform = itemGrid.transform;


        // Pre-builds TEMPLET_COUNT icons under the grid so that common batch sizes need no
        // instantiation later.
        for (int i = 0; i < TEMPLET_COUNT; i++)
        {
            ItemIconInfo iconInfo = Instantiate<ItemIconInfo>(templet);
            Transform tf = iconInfo.transform;
            tf.parent = gridTransform;
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;

            _cacheItemList.Add(iconInfo);
        }
    }

    private void OnOpenStartEvent(object param)
    {
        OnCloseCallBack = null;
    }

    public void UpdateReward(List<ItemInfo> baseRewardList, Callback back)
    {
        OnCloseCallBack = back;
        // Resolves to the ItemInfo overload, with no extra batch and no effects, so one submit
        // closes the panel and runs the callback.
        UpdateReward(baseRewardList, null, null);
    }

    public void UpdateReward(List<ItemInfo> baseRewardList, List<ItemInfo> extraRewardList = null, string[] effectList = null, bool isUpdateMaxPerLine = false)
    {
        _tmpBaseRewardList.Clear();
        for (int i = 0; i < baseRewardList.Count; i++)
        {
            ItemInfo item = baseRewardList[i];
            _tmpBaseRewardList.Add(new ValidityRewardItem { itemId = item.ItemId, itemCount = item.ItemCount, validity = item.Validity });
        }

        _tmpExtraRewardList.Clear();
        if (extraRewardList != null)
        {
            for (int i = 0; i < extraRewardList.Count; i++)
            {
                ItemInfo item = extraRewardList[i];
                _tmpExtraRewardList.Add(new ValidityRewardItem { itemId = item.ItemId, itemCount = item.ItemCount, validity = item.Validity });
            }
        }

        // Both public overloads always pass the buffer, never null, so whether extras exist
        // depends only on its count.
        SetRewardInfo(_tmpBaseRewardList, _tmpExtraRewardList, effectList, isUpdateMaxPerLine);
    }

    public void UpdateReward(List<RewardItem> baseRewardList, List<RewardItem> extraRewardList = null, string[] effectList = null, bool isUpdateMaxPerLine = false)
    {
        _tmpBaseRewardList.Clear();
        for (int i = 0; i < baseRewardList.Count; i++)
        {
            RewardItem item = baseRewardList[i];
            _tmpBaseRewardList.Add(new ValidityRewardItem { itemId = item.itemId, itemCount = item.itemCount, validity = 0 });
        }

        _tmpExtraRewardList.Clear();
        if (extraRewardList != null)
        {
            for (int i = 0; i < extraRewardList.Count; i++)
            {
                RewardItem item = extraRewardList[i];
                _tmpExtraRewardList.Add(new ValidityRewardItem { itemId = item.itemId, itemCount = item.itemCount, validity = 0 });
            }
        }

        SetRewardInfo(_tmpBaseRewardList, _tmpExtraRewardList, effectList, isUpdateMaxPerLine);
    }

    private void SetRewardInfo(List<ValidityRewardItem> baseRewardList, List<ValidityRewardItem> extraRewardList = null, string[] effectList = null, bool isUpdateMaxPerLine = false)
    {
        _effectArray = effectList;

        _extraRewardList = extraRewardList;
        _hasExtraReward = _extraRewardList != null && _extraRewardList.Count > 0;

        // An empty base batch shows nothing and is handled as an immediate submit. With no extras,
        // the panel closes at once.
        if (baseRewardList.Count > 0)
        {
            UpdateRewardImpl(baseRewardList);
        }
        else
        {
            OnClickSubmit();
        }
    }

    private void UpdateRewardImpl(List<ValidityRewardItem> rewardList)
    {
        int dataCount = rewardList.Count;
        // The count is captured before the loop. If the batch is larger than the pool, new icons
        // are appended and the hiding loop below does nothing. Example: with 10 items and 8 cached
        // icons, 2 icons are created and none are hidden.
        int cacheCount = _cacheItemList.Count;

        Transform gridTransform = itemGrid.transform;

        int i = 0;
        for (; i < dataCount; i++)
        {
            ValidityRewardItem item = rewardList[i];
            ItemIconInfo iconInfo;
            if (i >= cacheCount)
            {
                iconInfo = Instantiate<ItemIconInfo>(templet);
                Transform tf = iconInfo.transform;
                tf.parent = gridTransform;
                tf.localPosition = Vector3.zero;
                tf.localScale = Vector3.one;

                _cacheItemList.Add(iconInfo);
            }
            else
            {
                iconInfo = _cacheItemList[i];
            }

            iconInfo.name = item.itemId.ToString();
            iconInfo.SetItem(IconSystemId.Item, item.itemId, item.itemCount, 0, null, item.validity);
            iconInfo.gameObject.SetActive(true);
        }

        // Hides the pooled icons past the batch size. For example, 3 items leave cached icons 3 to
        // 7 inactive.
        for (; i < cacheCount; i++)
        {
            ItemIconInfo iconInfo = _cacheItemList[i];
            iconInfo.gameObject.SetActive(false);
        }

        //effect
        itemGrid.Reposition();
        itemGrid.repositionNow = true;
        scrollView.ResetPosition();
        // With effects ["a","b"], the base batch plays "a" and the index becomes 1, then the extra
        // batch plays "b" and the index becomes 2.
        PlayEffectByIndex(_curEffectIndex);
        _curEffectIndex++;
    }

    private void PlayEffectByIndex(int index)
    {
        if (_effectArray == null)
        {
            return;
        }

        // An index outside the array, such as a third batch with two effects, plays nothing.
        if (index < _effectArray.Length && index >= 0)
        {
            effect.ForcePlayEffectEx(_effectArray[index]);
        }
    }

    public void OnClickSubmit()
    {
        if (_hasExtraReward)
        {
            // The flag is cleared before the extras are shown, so the next submit takes the
            // closing branch.
            _hasExtraReward = false;
            UpdateRewardImpl(_extraRewardList);
        }
        else
        {
            _curEffectIndex = 0;

            _effectArray = null;
            _extraRewardList = null;
            //accept
            _selfOpenClose.ClosePanel();
            if (OnCloseCallBack != null)
            {
                OnCloseCallBack();
            }
        }


    }
}
