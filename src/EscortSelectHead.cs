/*
 * Shows one slot of the escort team strip: UpdateHead records the character id and redraws the
 * icon, and a click raises onClickHead with that id. An id of 0 means the slot is empty, and
 * clicks on an empty slot raise nothing.
 */
using UnityEngine;

public class EscortSelectHead : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UIEventTrigger btnHead;

    private int _characterId = 0;
    public event Callback<int> onClickHead;
    public int CharacterId
    {
        get
        {
            return _characterId;
        }
    }

    void Awake()
    {
        if (headIcon == null || btnHead == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("EscortSelectHead component not bind!");
            }
        }

        EventDelegate.Add(btnHead.onClick, OnClickCharacterHead);
    }

    public void UpdateHead(int charId, int stage, int growthLevel)
    {
        _characterId = charId;

        headIcon.UpdateHead(charId, stage, growthLevel, true);

    }

    private void OnClickCharacterHead()
    {
        if (_characterId == 0)
        {
            return;
        }

        if (onClickHead != null)
        {
            onClickHead(_characterId);
        }
    }
}
