/*
 * Shows one friendship level: head icons for the characters it requires, its attribute bonus, and
 * a level label. Head icons are pooled from the grid's first child, which stays in the pool as
 * slot 0. Clones are added when a level needs more heads, and unneeded heads are hidden. Awake
 * builds the pool, and UpdateFriendShipLevel builds it first if Awake has not run yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendLevelItem : MonoBehaviour {
    public UILabel levelLabel;
    public FriendAttribute oneFriendAttribute;
    public FriendAttribute twoFriendAttribute;
    public UIGrid headGrid;
    private Transform _gridTransform;
    private CharacterHeadIcon _templateItemLabel;
    private List<CharacterHeadIcon> _headList;
    /// <summary>
    /// Set at the start of InitHead, so an InitHead that returns early is not retried.
    /// </summary>
    private bool _isInit = false;

    void Awake() {
        InitHead();
    }
    void InitHead() {
        _isInit = true;
        if(headGrid == null || oneFriendAttribute == null || twoFriendAttribute == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("Friend item grid not bind!");
            }
            return;
        }
        _gridTransform = headGrid.transform;
        if(_gridTransform.childCount == 0) {
            if(Global.DEBUG) {
                Debug.LogWarning("Friend item grid should contains at least 1 item!");
            }
            return;
        }

        _templateItemLabel = _gridTransform.GetChild(0).GetComponent<CharacterHeadIcon>();
        if(_templateItemLabel == null) {
            if(Global.DEBUG) {
                Debug.LogWarning("Friend item should contains FriendItemLabel component!");
            }
            return;
        }
        _templateItemLabel.gameObject.SetActive(false);

        _headList = new List<CharacterHeadIcon>();
        _headList.Add(_templateItemLabel);
    }

    public void UpdateFriendShipLevel(int id) {
        FriendshipLevelConfig config = Singleton<ConfigManager>.Instance.FriendshipLevel.GetConfigById(id);
        if(config == null) {
            return;
        }
        FriendshipRankNeed[] rankNeed = config.RankNeed;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        bool isFriendshipActive = Character.IsFriendshipLevelActived(config);
        // Unity does not call Awake on an inactive object, so the pool is built here on first use
        // in that case.
        if(!_isInit) {
            InitHead();
        }
        Transform trans = _templateItemLabel.transform;
        // Clones only the missing heads: 1 pooled head and 3 requirements make 2 clones under the
        // grid.
        if(_headList.Count < rankNeed.Length) {
            int deltaCount = Mathf.Abs(_headList.Count - rankNeed.Length);

            for(int i = 0; i < deltaCount; i++) {
                CharacterHeadIcon item = GameObject.Instantiate(_templateItemLabel, trans.position, trans.rotation) as CharacterHeadIcon;
                Transform childTrans = item.transform;
                childTrans.parent = _gridTransform;
                childTrans.localScale = Vector3.one;
                childTrans.localRotation = trans.localRotation;
                _headList.Add(item);
            }
        }

        int index = 0;
        for(int i = 0; i < _headList.Count; i++) {
            CharacterHeadIcon item = _headList[i];
            // The same test as i >= rankNeed.Length: heads past the requirement count are hidden.
            if(i > rankNeed.Length - 1) {
                item.gameObject.SetActive(false);
            } else {
                item.gameObject.name = index.ToString();
                index++;
                item.gameObject.SetActive(true);
                int charId = rankNeed[i].charId;
                Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
                // Characters the player does not own show the default growth level for that
                // character id.
                int curGrowthLevel = character != null ? character.GrowthLevel : ExceedGrowthMgr.GetDefaultGrowthLevel(charId);
                // The last argument tells the head whether the player meets this requirement.
                item.UpdateHead(rankNeed[i].charId, rankNeed[i].level, curGrowthLevel, mainPlayer.IsMeetFriendshipRequirement(rankNeed[i]));
            }
        }

        headGrid.Reposition();

        AttributeTypeValue[] typeValues;
        int typeCount = CharacterAttributes.GetAttributeTypeValues(config.AttributeAdditive, out typeValues);

        // One attribute fills the one-attribute widget; two or more fill the two-attribute widget;
        // none hides both.
        if(typeCount == 0) {
            oneFriendAttribute.gameObject.SetActive(false);
            twoFriendAttribute.gameObject.SetActive(false);
        } else if(typeCount == 1) {
            oneFriendAttribute.gameObject.SetActive(true);
            twoFriendAttribute.gameObject.SetActive(false);
            oneFriendAttribute.UpdateAttribute(typeValues, isFriendshipActive);
        } else {
            oneFriendAttribute.gameObject.SetActive(false);
            twoFriendAttribute.gameObject.SetActive(true);
            twoFriendAttribute.UpdateAttribute(typeValues, isFriendshipActive);
        }
        if(isFriendshipActive) {
            // The level number is the last two digits of the id, so 1203 shows 3; an inactive
            // level 1 uses text 2411 and other inactive levels use 2407.
            levelLabel.text = string.Format(LanUtil.GetLanStr(2406), id % 100);
        } else {
            levelLabel.text = string.Format(LanUtil.GetLanStr(id % 100 == 1 ? 2411 : 2407), id % 100);
        }
    }
}
