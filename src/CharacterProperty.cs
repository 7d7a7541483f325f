/*
 * Shows a character's final hp, mp, sta, atk, def and crit, each with a second label splitting the
 * value into its TotalAttributes part and the remainder. The shown character is set by Refresh, or
 * by a Select event from the selection manager while its show type is Normal. Attribute-change
 * events for that same character redraw it, and all three paths end in UpdateProperty. Events are
 * handled only while the object is active in the hierarchy.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Character property.
/// 组合面板装备属性页（一个戒指中的属性那页）
/// </summary>
public class CharacterProperty : MonoBehaviour {

    public UILabel hpLabel;
    public UILabel hpPartsLabel;

    public UILabel mpLabel;
    public UILabel mpPartsLabel;

    public UILabel staLabel;
    public UILabel staPartsLabel;

    public UILabel atkLabel;
    public UILabel atkPartsLabel;

    public UILabel defLabel;
    public UILabel defPartsLabel;

    public UILabel critLabel;
    public UILabel critPartsLabel;

    /// <summary>
    /// Id of the character being shown. It is set only by Refresh and OnSelectCharacter, and every
    /// redraw reads it.
    /// </summary>
    private int _curCharId;
    private float _preFightAbility;

    void Awake()
    {
        if (hpLabel == null || hpPartsLabel == null || mpLabel == null || mpPartsLabel == null || staLabel == null || staPartsLabel == null
            || atkLabel == null || atkPartsLabel == null || defLabel == null || defPartsLabel == null || critLabel == null || critPartsLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterProperty bind error !");
            }
            // If any label is missing, the handlers are never subscribed, so the panel then
            // updates only through Refresh.
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
        gameMgr.MainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;
    }

    void OnDestroy()
    {
        if (Singleton<GameManager>.Instance != null)
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            // Removing a handler that was never added does not throw for C# events, so this also
            // holds after the early return in Awake.
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
            gameMgr.MainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;
        }
    }

    /// <summary>
    /// Refresh the specified charId.
    /// </summary>
    /// <param name="charId">Char identifier.</param>
    public void Refresh(int charId)
    {
        _curCharId = charId;
        UpdateProperty();
    }

    private void OnCharacterAttributeChanged(Character character, int type)
    {
        if (!gameObject.activeInHierarchy || character.Info.CharId != _curCharId)
        {
            return;
        }
        UpdateProperty();
    }

    private void OnSelectCharacter(int charId, SelectState state)
    {
        if (!gameObject.activeInHierarchy
            || Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.Normal
            || state != SelectState.Select)
        {
            return;
        }

        _curCharId = charId;
        UpdateProperty();
    }

    //更新组合面板装备属性
    private void UpdateProperty()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        MainPlayer player = gameMgr.MainPlayer;
        Character charInfo = player.GetCharacterById(_curCharId);
        // For a locked character the labels keep whatever was last written.
        if (!charInfo.IsUnlocked)
        {
            return;
        }

        CharacterAttributes charAttribute = charInfo.FinalAttributes;

        // One shared builder is reused for every label. It must be cleared before each value and
        // turned into a string before the next clear.
        StringBuilder sb = Global.defaultStringBuilder;
        StringBuilderExtension.Clear(sb);
        // Values are rounded up, so hp 1200.2 shows as 1201.
        hpLabel.text = sb.Append(LanUtil.GetLanStr(10)).AppendNumber(Mathf.CeilToInt(charAttribute.hp)).ToString();      
        StringBuilderExtension.Clear(sb);
        mpLabel.text = sb.Append(LanUtil.GetLanStr(13)).AppendNumber(Mathf.CeilToInt(charAttribute.mp)).ToString();
        StringBuilderExtension.Clear(sb);
        staLabel.text = sb.Append(LanUtil.GetLanStr(15)).AppendNumber(Mathf.CeilToInt(charAttribute.sta)).ToString();
        StringBuilderExtension.Clear(sb);
        atkLabel.text = sb.Append(LanUtil.GetLanStr(12)).AppendNumber(Mathf.CeilToInt(charAttribute.atk)).ToString();
        StringBuilderExtension.Clear(sb);
        defLabel.text = sb.Append(LanUtil.GetLanStr(14)).AppendNumber(Mathf.CeilToInt(charAttribute.def)).ToString();
        StringBuilderExtension.Clear(sb);
        // Picks one of two format strings by the third decimal of crit: 0.25 gives 250, remainder
        // 0, so string 32; 0.255 gives 255, remainder 5, so string 34.
        int critLanId = (Mathf.RoundToInt(charAttribute.crit * 1000f) % 10 == 0) ? 32 : 34;
        critLabel.text = sb.AppendFormat(LanUtil.GetLanStr(critLanId), charAttribute.crit).ToString();

        //属性增量
        CharacterAttributes partAttribute = charInfo.TotalAttributes;
        StringBuilderExtension.Clear(sb);
        // Each parts label gets the total part and the rest of the final value, both rounded up: a
        // final hp of 1200.4 with a total of 1000 gives 1000 and 201.
        hpPartsLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2408), Mathf.CeilToInt(partAttribute.hp), Mathf.CeilToInt(charAttribute.hp - partAttribute.hp)).ToString();
        StringBuilderExtension.Clear(sb);
        mpPartsLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2408), Mathf.CeilToInt(partAttribute.mp), Mathf.CeilToInt(charAttribute.mp - partAttribute.mp)).ToString();
        StringBuilderExtension.Clear(sb);
        staPartsLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2408), Mathf.CeilToInt(partAttribute.sta), Mathf.CeilToInt(charAttribute.sta - partAttribute.sta)).ToString();
        StringBuilderExtension.Clear(sb);
        atkPartsLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2408), Mathf.CeilToInt(partAttribute.atk), Mathf.CeilToInt(charAttribute.atk - partAttribute.atk)).ToString();
        StringBuilderExtension.Clear(sb);
        defPartsLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2408), Mathf.CeilToInt(partAttribute.def), Mathf.CeilToInt(charAttribute.def - partAttribute.def)).ToString();
        StringBuilderExtension.Clear(sb);
        float critParts = charAttribute.crit - partAttribute.crit;
        string extraPropertyAdd = LanUtil.GetLanStr(35);
        // Crit parts are not rounded. Both halves go through format string 35 before being placed
        // into the shared format 2408.
        critPartsLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2408),
            string.Format(extraPropertyAdd, partAttribute.crit),
            string.Format(extraPropertyAdd, critParts)).ToString();
    }
}
