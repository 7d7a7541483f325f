/*
 * Shows the character selection list, filtered by character type and grade, in rows of MAX_ROW
 * characters inside a UIWrapContent. The type buttons and the grade popup set the two filter
 * fields and call RefreshUI. While the panel is open, RefreshUI sets the wrap's row count and
 * resets the scroll bar. The wrap calls back for each visible row, and that row re-queries the
 * filtered list and fills its cached CharacterSelectGroup. Rows holding a guide character record
 * that item's transform in specTransformList, whose entries are built in Awake from the guide IDs
 * in CharacterSetting config 1.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 选择角色面板
/// </summary>
public class CharcterSelectPanel : MonoBehaviour
{
    private OpenClosePanel _selfOpenClose;                      //打开关系管理器

    public UIButton charTypeBtnAll;                             //全部
    public UIButton charTypeBtnDestroy;                         //破坏
    public UIButton charTypeBtnAgile;                           //敏捷
    public UIButton charTypeBtnArtifice;                        //技术

    public UIPopupList charGradepopupList;                      //角色品级下拉筛选列表
    public UIWrapContent wrapContent;                           //箱子显示
    public UIScrollBar scrollBar;

    public const int MAX_ROW = 5;                               //每行显示数量
    public SpecTransformList specTransformList;                 //特殊定位的集合列表


    private CharacterType _curCharacterType;
    private CharacterGradeType _curCharGradeType;
    private List<CharacterSelectGroup> _cacheList = new List<CharacterSelectGroup>();
    private List<int> _guideCharIdList = new List<int>();

    private void Awake()
    {
        // A missing binding is only logged here; Awake continues either way.
        if (charTypeBtnAll == null || charTypeBtnDestroy == null || charTypeBtnAgile == null || charTypeBtnArtifice == null || 
            charGradepopupList == null || wrapContent == null || scrollBar == null || specTransformList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharcterSelectPanel bind error");
            }
        }

        // RefreshUI and OnUpdateItem read IsOpened from this component, so the OpenClosePanel has
        // to sit on the same object.
        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();

        // 获取对应引导角色ID
        var characterSetting = Singleton<ConfigManager>.Instance.CharacterSetting;
        // Config 1 of CharacterSetting provides GuideCharacter, the list of guide character IDs.
        CharacterSetting characterSettingConfig = characterSetting.FindConfigById(1);
        _guideCharIdList.Clear();
        _guideCharIdList.AddRange(characterSettingConfig.GuideCharacter);
        // 更新引导标记对应关系集合
        specTransformList.specTransformList.Clear();
        for (int i = 0, iMax = _guideCharIdList.Count; i < iMax; i++)
        {
            SpecTransformList.SpecTransform specTransform;
            specTransform = new SpecTransformList.SpecTransform();
            specTransform.Name = _guideCharIdList[i].ToString();
            specTransform.SpecObjTran = null;
            specTransformList.specTransformList.Add(specTransform);
        }
    }

    private void OnPanelStartOpen(object arg1)
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Filter changes made while closed only update the fields.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        UpdateItems();
        // Each refresh resets the scroll bar value to 0.
        scrollBar.value = 0f;
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }

    /// <summary>
    /// 角色品级下拉的选项改变
    /// </summary>
    private void OnCharGradePopListChange()
    {
        // Only ALL, C, B and A are matched; any other popup value keeps the previous grade filter
        // but still refreshes.
        string value = charGradepopupList.value;
        if(value == "ALL")
        {
            _curCharGradeType = CharacterGradeType.None;
        }
        else if(value == "C")
        {
            _curCharGradeType = CharacterGradeType.C;
        }
        else if (value == "B")
        {
            _curCharGradeType = CharacterGradeType.B;
        }
        else if (value == "A")
        {
            _curCharGradeType = CharacterGradeType.A;
        }
        RefreshUI();

    }

    /// <summary>
    /// 全部角色类型按钮
    /// </summary>
    private void OnAllTypeClick()
    {
        _curCharacterType = CharacterType.None;
        RefreshUI();
    }

    /// <summary>
    /// 破坏型按钮
    /// </summary>
    private void OnDestroyTypeClick()
    {
        _curCharacterType = CharacterType.Damage;
        RefreshUI();
    }

    /// <summary>
    /// 敏捷型按钮
    /// </summary>
    private void OnAgileTypeClick()
    {
        _curCharacterType = CharacterType.Agile;
        RefreshUI();
    }

    /// <summary>
    /// 技术型按钮
    /// </summary>
    private void OnArtificeTypeClick()
    {
        _curCharacterType = CharacterType.Technique;
        RefreshUI();
    }

    private void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(charGradepopupList.onChange, OnCharGradePopListChange);
        EventDelegate.Add(charTypeBtnAll.onClick, OnAllTypeClick);
        EventDelegate.Add(charTypeBtnDestroy.onClick, OnDestroyTypeClick);
        EventDelegate.Add(charTypeBtnAgile.onClick, OnAgileTypeClick);
        EventDelegate.Add(charTypeBtnArtifice.onClick, OnArtificeTypeClick);
        wrapContent.onInitializeItem += OnUpdateItem;
        wrapContent.OnInitItemList += OnInitItemList;
        wrapContent.OnAddItemEvent += OnAddItem;
    }

    private void UnBindEvent()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if (wrapContent != null)
        {
            wrapContent.onInitializeItem -= OnUpdateItem;
            wrapContent.OnInitItemList -= OnInitItemList;
            wrapContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// 更新所有元素
    /// </summary>
    private void UpdateItems()
    {
        List<SelectCharacter> _charList = Singleton<GameManager>.Instance.SelectCharacterMgr.GetCharactersByGradeAndType(_curCharacterType, _curCharGradeType);
        // The row count is the character count divided by MAX_ROW, rounded up. 12 characters give
        // (11 / 5) + 1 = 3 rows and MaxIndex 2. 0 characters give (-1 / 5) + 1 = 1, because
        // integer division truncates toward zero, so MaxIndex becomes 0.
        int maxIndex = ((_charList.Count - 1) / MAX_ROW) + 1;
        // When the row count is unchanged, the rows are refreshed explicitly with
        // ForceUpdateItemList so that new filter results still show.
        if (wrapContent.MaxIndex == maxIndex - 1)
        {
            wrapContent.ForceUpdateItemList();
        }
        else
        {
            wrapContent.MaxIndex = maxIndex - 1;
        }

    }

    /// <summary>
    /// 更新指定物品元素
    /// </summary>
    /// <param name="go"></param>
    /// <param name="wrapIndex"></param>
    /// <param name="realIndex"></param>
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Row callbacks arriving while the panel is closed are ignored.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        // The filtered list is fetched again for each row, so every row reflects the current
        // filter fields.
        List<SelectCharacter> _charList = Singleton<GameManager>.Instance.SelectCharacterMgr.GetCharactersByGradeAndType(_curCharacterType, _curCharGradeType);
        // wrapIndex selects the cached group for the physical row; realIndex is the data row,
        // which Init combines with MAX_ROW.
        _cacheList[wrapIndex].Init(_charList, realIndex, MAX_ROW);

        List<CharacterSelectItem> _itemList = _cacheList[wrapIndex].ItemList;
        for(int i = 0, imax = _itemList.Count; i < imax; i++)
        {
            var item = _itemList[i];
            // A guide character found here has its transform stored at its guide index in
            // specTransformList.
            int index = _guideCharIdList.IndexOf(item.CharId);
            if(index != -1)
            {
                // 记录该引导位置所在位置
                specTransformList.SetTransform(item.transform, index);
            }
        }

    }

    /// <summary>
    /// 初始化缓存列表
    /// </summary>
    private void OnInitItemList()
    {
        // _cacheList is rebuilt in the wrap's ItemList order so wrapIndex can index it directly;
        // OnAddItem appends groups for items added later.
        _cacheList.Clear();
        List<Transform> _itemList = wrapContent.ItemList;
        for (int i = 0; i < _itemList.Count; i++)
        {
            Transform elementTrans = _itemList[i];
            CharacterSelectGroup bagItem = elementTrans.GetComponent<CharacterSelectGroup>();
            _cacheList.Add(bagItem);
        }
    }

    /// <summary>
    /// wrap 增加新的元素
    /// </summary>
    /// <param name="item"></param>
    private void OnAddItem(Transform item)
    {
        CharacterSelectGroup groupItem = item.GetComponent<CharacterSelectGroup>();
        _cacheList.Add(groupItem);
    }



}
