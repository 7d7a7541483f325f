/*
 * Base class for a scrolling list of the relationship players of one RelationshipType, drawn by a
 * UIWrapContent that reuses a fixed set of row objects. _friendshipItemList mirrors the wrap
 * content's row transforms, so a wrapIndex selects both, while realIndex selects from
 * FriendShipMgr's player list. A subclass must set _selfOpenClose before BindEvent, since every
 * callback reads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendshipWapContentComponent : MonoBehaviour
{
    protected OpenClosePanel _selfOpenClose;

    public RelationshipType _relationshipType;
    public UIWrapContent _wrapContent;
    public UIScrollView _uIScrollView;
    public GameObject _contentObj;
    public GameObject _nothingObj;

    /// <summary>
    /// Remembered so that rows redrawn later by scrolling keep the current checkbox state.
    /// </summary>
    private bool _isShowCheckBox = false;
    protected List<FriendshipItem> _friendshipItemList = new List<FriendshipItem>();
    
    protected virtual void ShowCheckBox(bool v)
    {
        _isShowCheckBox = v;
        for (int i = 0, imax = _friendshipItemList.Count; i < imax; i++)
        {
            _friendshipItemList[i].ShowCheckBox(_isShowCheckBox);
        }
    }

    /// <summary>
    /// Only rows currently showing that id are redrawn; a row scrolled out of view picks up the
    /// change when it is initialized again.
    /// </summary>
    public void RefreshUI(long playerId)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        for (int i = 0, imax = _friendshipItemList.Count; i < imax; i++)
        {
            FriendshipItem friendshipItem = _friendshipItemList[i];
            if (friendshipItem.PlayerId == playerId)
            {
                friendshipItem.RereshUI(_relationshipType, playerId, _isShowCheckBox);
            }
        }
    }

    protected void UpdateLists()
    {
        List<RelationshipPlayer> relationshipList = Singleton<GameManager>.Instance.FriendShipMgr.GetRelationshipPlayerList(_relationshipType);
        // An empty list shows the placeholder, hides the content and leaves the wrap content's
        // MaxIndex untouched.
        if (relationshipList.Count == 0)
        {
            _nothingObj.SetActive(true);
            _contentObj.SetActive(false);
            return;
        }
        _nothingObj.SetActive(false);
        _contentObj.SetActive(true);

        // MaxIndex is the last valid index: 5 players gives 4. If the count has not changed,
        // setting the same value would not redraw, so the rows are forced to update.
        if (_wrapContent.MaxIndex == relationshipList.Count - 1)
        {
            // 如果刷新前的数量和刷新后的数量一致,是没办法刷新显示的
            _wrapContent.ForceUpdateItemList();
        }
        else
        {
            _wrapContent.MaxIndex = relationshipList.Count - 1;
        }
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        // realIndex picks the player from the manager's current list; wrapIndex picks the reused
        // row to draw them in.
        long playerId = Singleton<GameManager>.Instance.FriendShipMgr.GetRelationshipPlayerList(_relationshipType)[realIndex].PlayerId;
        _friendshipItemList[wrapIndex].RereshUI(_relationshipType, playerId, _isShowCheckBox);
    }

    private void OnInitItemList()
    {
        // Rebuilt in the wrap content's own order, so each list position matches the row's
        // wrapIndex.
        _friendshipItemList.Clear();
        List<Transform> itemList = _wrapContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform item = itemList[i];
            FriendshipItem friendshipItem = item.GetComponent<FriendshipItem>();
            _friendshipItemList.Add(friendshipItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        FriendshipItem friendshipItem = item.GetComponent<FriendshipItem>();
        _friendshipItemList.Add(friendshipItem);
    }
    #region event
    protected virtual void BindEvent()
    {
        _wrapContent.onInitializeItem += OnInitializeItem;
        _wrapContent.OnInitItemList += OnInitItemList;
        _wrapContent.OnAddItemEvent += OnAddItem;
    }

    protected virtual void UnBindEvent()
    {
        if (_wrapContent != null)
        {
            _wrapContent.onInitializeItem -= OnInitializeItem;
            _wrapContent.OnInitItemList -= OnInitItemList;
            _wrapContent.OnAddItemEvent -= OnAddItem;
        }
    }
    #endregion
}
