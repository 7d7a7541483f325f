/*
 * Shows a soul piece reward: the character's portrait, the item icon, a notice text, and an effect
 * chosen by the character's rarity. Opening the panel with a SoulPieceInfo fills these in and
 * records whether the panel closes itself. In auto mode the panel closes as soon as opening
 * finishes, and the close trigger does nothing. Otherwise only the close trigger closes it. When
 * closing starts, the effect for the last shown rarity is stopped.
 */
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class LotteryCharacter : MonoBehaviour
{
    public ItemIconInfo itemInfo;
    public PortraitController characterSpr;
    public UILabel notice;

    public OneTimeEffect commonEffect;
    public OneTimeEffect captainEffect;
    public OneTimeEffect superCaptainEffect;

    public UIEventTrigger closeTrigger;

    private OpenClosePanel _openClose;
    private CharacterRarity _characterRarity;

    /// <summary>
    /// Starts as true and changes only when an open passes a SoulPieceInfo. The value carries over
    /// to later opens.
    /// </summary>
    private bool _isAutoClosePanel = true;

    void Awake()
    {
        if (itemInfo == null ||
            characterSpr == null ||
            notice == null ||
            commonEffect == null ||
            captainEffect == null ||
            superCaptainEffect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("lottery character bind error");
            }
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnOpenFinishedEvent += OnPanelFinishOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;
        EventDelegate.Add(closeTrigger.onClick, OnClosePanel);
    }

    void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
            _openClose.OnOpenFinishedEvent -= OnPanelFinishOpen;
            _openClose.OnCloseStartEvent -= OnPanelStartClose;
        }


    }



    void OnPanelFinishOpen()
    {
        if (_isAutoClosePanel)
        {
            _openClose.ClosePanel();
        }
    }

    void OnClosePanel()
    {
        if (!_isAutoClosePanel)
        {
            _openClose.ClosePanel();
        }
    }

    void OnPanelStartClose()
    {
        StopEffect();
    }

    void OnPanelStartOpen( object param )
    {

        // Any other parameter type gives null. Then nothing is refreshed and the previous
        // auto-close setting stays.
        SoulPieceInfo info = param as SoulPieceInfo;
        if (info != null)
        {
            UpdateCharacterReward(info.id, info.count, info.autoUnlock);
            // This is set even when UpdateCharacterReward returns early for an item that has no
            // character.
            _isAutoClosePanel = info.autoClosePanel;
        }
    }


    void UpdateCharacterReward(int itemId, int count, bool autoUnlock)
    {
        var manager = Singleton<ConfigManager>.Instance;
        int characterId = manager.Character.GetSoulPieceCharacterId(itemId);

        // Zero means the item maps to no character. The panel keeps its previous content and no
        // effect plays.
        if (characterId == 0) { return; }
        CharacterConfig characterConfig = manager.Character.GetConfigById(characterId);


        characterSpr.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig,
           ResourceConfig.ResourceType.None, characterConfig.ResourceId);
        itemInfo.SetItem(itemId , count);

        LotteryCharacterConfig charConfig = manager.LotteryCharacterConfig.GetConfigBySoulPiece(itemId);

        string charName = LanUtil.GetLanStr(characterConfig.Name);
        if (autoUnlock)
        {
            // With auto unlock, a count that reaches the config's Ordinary value selects text 2811
            // with the name. Otherwise text 2814 shows the count and the name. For example, with
            // Ordinary 10, count 12 uses 2811 and count 4 uses 2814.
            if (count >= charConfig.Ordinary)
            {
                notice.text = string.Format(LanUtil.GetLanStr(2811), charName);
            }
            else
            {

                notice.text = string.Format(LanUtil.GetLanStr(2814), count, charName);
            }
        }
        else
        {
            notice.text = string.Format(LanUtil.GetLanStr(2814), count, charName);
        }
         
        // GrowthLevel is cast to a rarity. The stored value also decides which effect StopEffect
        // stops later.
        _characterRarity = (CharacterRarity)characterConfig.GrowthLevel;

        PlayEffect();
    }

    void PlayEffect()
    {
        if (_characterRarity == CharacterRarity.Common)
        {
            commonEffect.ForcePlayEffect();
        }
        else if (_characterRarity == CharacterRarity.Captain)
        {
            captainEffect.ForcePlayEffect();
        }
        else
        {
            superCaptainEffect.ForcePlayEffect();
        }

    }

    void StopEffect()
    {
        if (_characterRarity == CharacterRarity.Common)
        {
            commonEffect.StopEffect();
        }
        else if (_characterRarity == CharacterRarity.Captain)
        {
            captainEffect.StopEffect();
        }
        else
        {
            superCaptainEffect.StopEffect();
        }
    }
}
