/*
 * Shows one friendship entry: its name, its current level, and either the next level, a max-level
 * marker or a not-active marker. Friendship level ids are the friendship id times 100 plus the
 * level, so friendship 12 at level 3 is 1203. The character's list is searched for an id in that
 * range.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour {
    public UILabel friendShipNameLab;
    public FriendLevelItem curLevel;
    public FriendLevelItem nextLevel;
    public GameObject notActive;
    public GameObject maxLevel;

    void Awake () {
        if(friendShipNameLab == null || curLevel == null || nextLevel == null || notActive == null || maxLevel == null) {
            Debug.LogError("friend item is error");
        }
    }

    /// <summary>
    /// Returns without changing any view when the character or the friendship config is missing.
    /// </summary>
    public void UpdateFriendShip(int charId, int friendShipId) {
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        if(character == null) {
            return;
        }
        FriendshipConfig config = Singleton<ConfigManager>.Instance.Friendship.GetConfigById(friendShipId);
        if(config == null) {
            return;
        }
        friendShipNameLab.text = LanUtil.GetLanStr(config.FriendshipName);
        FriendshipLevelConfigs levelConfigs = Singleton<ConfigManager>.Instance.FriendshipLevel;
        int friendShipLevelId = 0;
        for(int i = 0; i < character.FriendshipList.Count; i++)
        {
            int id = character.FriendshipList[i].Id;
            // Integer division drops the level part: 1203/100 is 12, which matches friendship 12.
            // The first match in the list is used.
            if(id/100 == friendShipId)
            {
                friendShipLevelId = id;
                break;
            }
        }
        // No level owned yet: level 1 (friendship*100+1, e.g. 1201) is shown with the not-active
        // marker and no next level.
        if(friendShipLevelId == 0)
        {
            int levelId = friendShipId * 100 + 1;
            curLevel.gameObject.SetActive(true);
            curLevel.UpdateFriendShipLevel(levelId);
            notActive.gameObject.SetActive(true);
            nextLevel.gameObject.SetActive(false);
            maxLevel.gameObject.SetActive(false);
        }
        else
        {
            curLevel.gameObject.SetActive(true);
            curLevel.UpdateFriendShipLevel(friendShipLevelId);
            notActive.gameObject.SetActive(false);
            // The max marker shows when no config exists for the next id; for example, with 1203
            // owned and no 1204 configured, 1203 is the max.
            FriendshipLevelConfig nextLevelConfig = levelConfigs.FindConfigById(friendShipLevelId + 1);
            if(nextLevelConfig == null)
            {
                maxLevel.gameObject.SetActive(true);
                nextLevel.gameObject.SetActive(false);
            }
            else
            {
                maxLevel.gameObject.SetActive(false);
                nextLevel.gameObject.SetActive(true);
                nextLevel.UpdateFriendShipLevel((friendShipLevelId + 1));
            }
        }
    }
}
