/*
 * Lists a character's friendships in a scrolling grid, with one row per friendship id from that
 * character's config. Awake takes the grid's first child as a hidden row template and subscribes
 * to the panel's open event and the character-selection event. Opening the panel with a character
 * id, or selecting a character while the panel is open, leads to UpdateFriendShip. That method
 * marks the character's new friendships as read, clones rows until there are enough, then fills
 * the rows it needs and hides the rest. Rows are cloned but never destroyed here, so the row list
 * only grows and extra rows are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class CharacterFriendShip : MonoBehaviour {
    public UIScrollView uiScrollView;
    public UIGrid friendItemGrid;
    private Transform _gridTransform;
    /// <summary>
    /// The template stays hidden and is never added to _friendItemLabels, so every shown row is a
    /// clone of it.
    /// </summary>
    private FriendItem _templateItemLabel;
    /// <summary>
    /// The pool of cloned rows, reused across characters; it is null if Awake returned early.
    /// </summary>
    private List<FriendItem> _friendItemLabels;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Any early return here leaves the row list null and subscribes to no events, so the panel
    /// shows nothing.
    /// </summary>
    void Awake() {
        if(friendItemGrid == null || uiScrollView == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("CharacterFriendShip bind error!");
            }
            return;
        }

        _gridTransform = friendItemGrid.transform;
        if(_gridTransform.childCount == 0) {
            if(Global.DEBUG) {
                Debug.LogWarning("Friend item grid should contains at least 1 item!");
            }
            return;
        }

        _templateItemLabel = _gridTransform.GetChild(0).GetComponent<FriendItem>();
        if(_templateItemLabel == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("Friend item should contains FriendItemLabel component!");
            }
            return;
        }
        // Hiding the template keeps the grid from laying it out as a friendship row.
        _templateItemLabel.gameObject.SetActive(false);

        _friendItemLabels = new List<FriendItem>();
        _templateItemLabel.gameObject.SetActive(false);
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        // Selection changes drive updates while the panel is open; OnDestroy removes this handler.
        Singleton<GameManager>.Instance.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
    }

    void OnDestroy() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Skips the unsubscribe when the GameManager instance is null.
        if(gameMgr != null) {
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
        }
    }

    void OnPanelStartOpen(object param) {
        // A null open parameter leaves the rows as they were; any other value is read as the
        // character id.
        if(param == null) return;
        
        int charId = System.Convert.ToInt32(param);
        uiScrollView.ResetPosition();

        UpdateFriendShip(charId);
    }

    /// <summary>
    /// Reacts only when the panel is open, the selection view is in Normal mode, and the event is a
    /// Select.
    /// </summary>
    void OnSelectCharacter(int charId, SelectState state) {
        if(!_openClosePanel.IsOpened ||
            Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.Normal ||
            state != SelectState.Select)  return;

        UpdateFriendShip(charId);
        uiScrollView.ResetPosition();
    }

    public void UpdateFriendShip(int charId) {
        // Opening the list marks this character's new friendships as read before drawing them.
        Singleton<GameManager>.Instance.MainPlayer.SetNewFriendShipRead(charId);

        CharacterConfig charConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        int[] friendshipIds = charConfig.FriendShip;
        int friendItemCount = friendshipIds.Length;
        // A first id of 0 means the character has no friendships; for example FriendShip {0} gives
        // a count of 0 and every row is hidden.
        if(friendshipIds[0] == 0) {
            friendItemCount = 0;
        }

        int deltaCount = Mathf.Abs(_friendItemLabels.Count - friendItemCount);
        // Clones only the missing rows: with 2 pooled rows and 5 ids, 3 clones are made; with more
        // rows than ids nothing is created.
        if(_friendItemLabels.Count < friendItemCount) {
            Transform trans = _templateItemLabel.transform;
            for(int i = 0; i < deltaCount; i++) {
                FriendItem item = GameObject.Instantiate(_templateItemLabel, trans.position, trans.rotation) as FriendItem;
                Transform childTrans = item.transform;
                // Each clone is reparented to the grid, then given unit scale and the template's
                // local rotation so it lays out like the template.
                childTrans.parent = _gridTransform;
                childTrans.localScale = Vector3.one;
                childTrans.localRotation = trans.localRotation;
                _friendItemLabels.Add(item);
            }
        }

        FriendshipConfigs friendShipConfigs = Singleton<ConfigManager>.Instance.Friendship;
        int index = 0;
        // Rows below the id count are shown and named by position. For example, 5 pooled rows and
        // 3 ids give rows "0" to "2" shown and rows 3 and 4 hidden.
        for(int i = 0; i < _friendItemLabels.Count; i++) {
            FriendItem item = _friendItemLabels[i];
            if(i >= friendItemCount) {
                item.gameObject.SetActive(false);
            } else {
                item.gameObject.SetActive(true);
                item.gameObject.name = index.ToString();
                index++;

                FriendshipConfig friendShipConfig = friendShipConfigs.GetConfigById(friendshipIds[i]);
                // An id with no friendship config ends the whole update, so later rows keep their
                // old content and no grid reposition is requested.
                if(friendShipConfig == null) {
                    return;
                }

                item.UpdateFriendShip(charId, friendshipIds[i]);
            }
        }

        // Asks the grid to lay out its active children again on its next update.
        friendItemGrid.repositionNow = true;
    }
}
