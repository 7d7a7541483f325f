/*
 * Fills a scrolling grid with character head items, either for one lottery box quality tier or for
 * the limit arena's valid characters. The PreviewType passed when the panel starts opening chooses
 * which. Both update paths set the title, refill the shared id list and call UpdateCharacter.
 * UpdateCharacter grows a pool of cloned items to fit, fills one item per id and hides the rest,
 * then repositions the grid and resets the scroll. A limit arena rule change refreshes the list
 * only while the panel is open in limit arena mode.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class CharacterShowPanel : MonoBehaviour
{
    public UIGridSpec characterGrid;
    public UIScrollView uiScrollView;
    public LotteryCharacterItem templateLotteryCharacterItem;
    public UILabel labelTittle;

    /// <summary>
    /// Character ids to show. The list is cleared and refilled on every update, and its order gives
    /// each item's index.
    /// </summary>
    private List<int> _characterList = new List<int>();

    /// <summary>
    /// A pool of cloned items. It only grows; extra entries are hidden, not destroyed.
    /// </summary>
    private List<LotteryCharacterItem> _characterRewardList;
    OpenClosePanel _openClosePanel;
    PreviewType _previewType;

    public struct PreviewType
    {
        public SystemType systemType;
        public Character.CharacterQualityType qualityType;
    }

    void Awake()
    {
        if (characterGrid == null ||
            templateLotteryCharacterItem == null ||
            uiScrollView == null ||
            labelTittle == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LotteryCharacterPreviewPanel bind error");
            }
            return;
        }

        _characterRewardList = new List<LotteryCharacterItem>();
        characterGrid.sorting = UIGridSpec.Sorting.Custom;

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        Singleton<GameManager>.Instance.LimitArenaMgr.OnLimitArenaRuleChangedEvent += OnLimitArenaRuleChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        var gameMgr = Singleton<GameManager>.Instance;
        if ( gameMgr != null )
        {
            gameMgr.LimitArenaMgr.OnLimitArenaRuleChangedEvent -= OnLimitArenaRuleChanged;
        }
    }

    void OnOpenStart(object param)
    {
        // Unboxing throws if param is null or is not a boxed PreviewType.
        _previewType = (PreviewType)param;
        if(_previewType.systemType == SystemType.Lottery)
        {
            UpdateLotteryCharacterInfo(_previewType.qualityType);
        }
        else if (_previewType.systemType == SystemType.LimitArena)
        {
            UpdateLimitArenaCharacterInfo();
        }
    }

    void OnLimitArenaRuleChanged()
    {
        if (!_openClosePanel.IsOpened 
            || _previewType.systemType != SystemType.LimitArena)
        {
            return;
        }

        UpdateLimitArenaCharacterInfo();
    }

    void UpdateLotteryCharacterInfo(Character.CharacterQualityType type)
    {
        labelTittle.text = LanUtil.GetLanStr(2813);

        _characterList.Clear();
        var lotterySettings = Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1);
        // A quality other than Copper, Silver or Gold leaves the list empty, so every pooled item
        // is hidden.
        if (type == Character.CharacterQualityType.Copper)
        {
            _characterList.AddRange(lotterySettings.CopperBoxCharacterList);
        }
        else if (type == Character.CharacterQualityType.Silver)
        {
            _characterList.AddRange(lotterySettings.SilverBoxCharacterList);
        }
        else if (type == Character.CharacterQualityType.Gold)
        {
            _characterList.AddRange(lotterySettings.GoldBoxCharacterList);
        }

        UpdateCharacter();
    }

    private void UpdateLimitArenaCharacterInfo()
    {
        labelTittle.text = LanUtil.GetLanStr(6713);

        _characterList.Clear();
        var limitArenaMgr = Singleton<GameManager>.Instance.LimitArenaMgr;
        _characterList.AddRange(limitArenaMgr.ValidCharacterList);
        UpdateCharacter();
    }

    void UpdateCharacter()
    {
        // For example, with 3 pooled items and 5 ids, difCount is 2 and two clones are added. With
        // 5 pooled items and 3 ids, no clones are made and the loop below hides items 3 and 4.
        int difCount = Mathf.Abs(_characterRewardList.Count - _characterList.Count);
        if (_characterRewardList.Count < _characterList.Count)
        {
            Transform baseRewardItemTransform  = templateLotteryCharacterItem.transform;
            Transform parent = characterGrid.transform;
            for (int i = 0; i < difCount; ++i)
            {
                LotteryCharacterItem rewardItem = (LotteryCharacterItem)Instantiate(
                    templateLotteryCharacterItem, 
                    baseRewardItemTransform.position,
                    baseRewardItemTransform.rotation);

                Transform trans = rewardItem.transform;
                trans.parent = parent;
                trans.localScale = Vector3.one;
                trans.localRotation = baseRewardItemTransform.localRotation;
                _characterRewardList.Add(rewardItem);
            }
        }

        for (int i = 0; i < _characterRewardList.Count; ++i )
        {
            var rewardItem = _characterRewardList[i];
            // Items past the end of the id list are deactivated but stay in the pool for later
            // reuse.
            if (i >= _characterList.Count)
            {
                rewardItem.gameObject.SetActive(false);
                continue;
            }

            rewardItem.gameObject.SetActive(true);
            rewardItem.name = i.ToString();
            rewardItem.UpdateHeadInfo(_characterList[i]);

        }

        // Layout and the scroll reset run only after every item has been activated and filled.
        characterGrid.Reposition();
        uiScrollView.ResetPosition();
    }
}
