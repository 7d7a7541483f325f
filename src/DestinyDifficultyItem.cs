/*
 * Represents one difficulty button. The panel assigns its level once through InitDifficulty, a
 * click forwards that level through OnSelectDifficulty, and UpdateDifficulty greys the button out
 * or ticks its toggle.
 */
using UnityEngine;

public class DestinyDifficultyItem : MonoBehaviour
{
    public delegate void OnSelect(int id);

    public UISprite disableSprite;

    private UIToggle _difficultyToggle;
    private int _difficulty;
    public event OnSelect OnSelectDifficulty;

    public int Difficulty
    {
        get { return _difficulty; }
    }
    
    public void InitDifficulty(int difficulty)
    {
        _difficulty = difficulty;
    }

    public void UpdateDifficulty(int difficulty)
    {
        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        // The button is usable only when the manager accepts this level for the current character
        // and the level does not exceed the given limit; with a limit of 3, levels 4 and up are
        // disabled.
        bool valid = mgr.IsValidDifficult(mgr.CharacterId, _difficulty) && _difficulty <= difficulty;
        disableSprite.gameObject.SetActive(!valid);
        if (_difficulty == mgr.FightDifficult)
        {
            _difficultyToggle.value = true;
        }
    }

    void Awake()
    {
        if (disableSprite == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("DestinyDifficultyItem component not bind!");
            }
        }

        _difficultyToggle = GetComponent<UIToggle>();
    }

    public void OnDifficultyClick()
    {
        if (OnSelectDifficulty != null)
        {
            OnSelectDifficulty(_difficulty);
        }
    }
}
