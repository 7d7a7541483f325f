/*
 * One slot of the lottery wheel. Init fills its icon from the fortune config for an id.
 * SetOpenState greys the icon out while the event is closed. The two flags IsSpecialReward and
 * IsLighting together decide whether a cover mask hides the slot.
 */
using UnityEngine;

public class MillionItem : MonoBehaviour {
    [SerializeField]
    public IconController item;

    [SerializeField]
    public GameObject imgMask;

    private bool _isSpecialReward;   // 是超级奖励
    private bool _isLighting;        // 正在中奖

    private void Start()
    {
        if (imgMask == null || item == null) {
            if (Global.DEBUG) {
                Debug.LogError("MillionItem component not bind!");
            }
            return;
        }
    }

    public void Init(int id)
    {
        MillionBaseInfo millionInfo = Singleton<GameManager>.Instance.MillionLuckMgr.GetMillionsFortuneConfig(id);

        ItemTipsType tipType = ItemTipsType.SpecialTips;
        // Reward type 2 gets simple tips and a count caption built from language string 2004 and
        // Number; every other type gets special tips and an empty caption.
        bool isSoul = millionInfo.RewardType == 2;
        if (isSoul) {
            tipType = ItemTipsType.SimpleTips;
        }
        string soulStr = isSoul ? string.Format(LanUtil.GetLanStr(2004), millionInfo.Number) : string.Empty;
        item.SetItem(millionInfo.RewardItem, tipType, soulStr);
    }

    public void SetOpenState(bool isOpen)
    {
        item.SetDesaturate(!isOpen);
    }

    public bool IsSpecialReward {
        get {
            return _isSpecialReward;
        }
       set {
            // Assigning the current value returns here, so the mask is recomputed only on a real
            // change.
            if (_isSpecialReward == value) {
                return; 
            }
            _isSpecialReward = value;
            UpdateMaskState();
        }
    }

    public bool IsLighting {
        get {
            return _isLighting;
        }
        set {
            if (_isLighting == value) {
                return;
            }
            _isLighting = value;
            UpdateMaskState();
        }
    }

    /// <summary>
    /// The mask shows only while both flags are false, so clearing one flag leaves the slot
    /// uncovered if the other is still set.
    /// </summary>
    private void UpdateMaskState()
    {
        imgMask.SetActive(!_isLighting && !_isSpecialReward);
    }
}
