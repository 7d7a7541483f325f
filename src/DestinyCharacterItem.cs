/*
 * Shows one character entry in a selection list and reports clicks on it. SetDestinyInfo fills in
 * the name, the pass marker and the portrait from a DestinyInfo, and records whether the player
 * has this character unlocked. SelectCharacter is wired to the portrait click in Awake and raises
 * OnSelectCharacter with the stored id only when that flag is set.
 */
using UnityEngine;

public class DestinyCharacterItem : MonoBehaviour
{
    public delegate void OnSelect(int id);

    private const int CHARACTER_FRAGMENT_RANGE = 2000;
    public UISprite _portrait;
    public UISprite winState;
    public UILabel monsterName;
    public ItemIconInfo itemIconInfo;

    private bool isUnlocked = false;
    private int _charId;
    public event OnSelect OnSelectCharacter;

    public int CharId
    {
        get
        {
            return _charId;
        }
    }

    void Awake()
    {
        if (_portrait == null || winState == null || monsterName == null || itemIconInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("selfHead not bind  or otherHead not bind");
            }
        }
        // Awake runs before any SetDestinyInfo call, so a click that arrives earlier sees
        // isUnlocked still false and is ignored.
        UIEventListener.Get(_portrait.gameObject).onClick = SelectCharacter;
    }

    public void SetDestinyInfo(DestinyInfo info)
    {
        _charId = info.Character;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        DestinyMgr destinyMgr = gameMgr.DestinyMgr;
        MainPlayer mainPlayer = gameMgr.MainPlayer;
        Character character = mainPlayer.FindCharacterById(_charId);
        // A character counts as unlocked only when the player has it and it reports IsUnlocked. A
        // missing character counts as locked, which also keeps the Stage read below from touching
        // a null character.
        isUnlocked = (character != null && character.IsUnlocked) ? true : false;
        CharacterConfig charConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(_charId);
        monsterName.text = LanUtil.GetLanStr(charConfig.Name);
        // 添加过关标志
        bool hasPass = info.LastDifficulty > 0;
        winState.gameObject.SetActive(hasPass);

        int stage = isUnlocked ? character.Stage : 0;
        // Locked characters get the desaturate material, and null puts back the sprite's default
        // look.
        _portrait.CustomMaterial = isUnlocked ? null : Singleton<UIManager>.Instance.desaturateMaterial;

        // panel persona
        ResourceConfig itemResourceConfig = null;
        // When no portrait strip resource exists for this id, the whole portrait object is hidden
        // instead.
        ResourceConfig.Resource iconResource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitStrip, _charId, out itemResourceConfig);
        if (iconResource != null)
        {
            _portrait.gameObject.SetActive(true);
            _portrait.atlas = itemResourceConfig.IconAtlas;
            _portrait.spriteName = iconResource.iconSprite;
        }
        else
        {
            _portrait.gameObject.SetActive(false);
        }
    }

    public void SelectCharacter(GameObject go)
    {
        if (!isUnlocked)
            return;
        if (OnSelectCharacter != null)
        {
            OnSelectCharacter(_charId);
        }
    }


}
