/*
 * Condition met when a character reaches at least StageLevel: a specific unlocked character if
 * CharacterId is set, or any unlocked character when it is 0. It checks at enable, always
 * subscribes to character info changes, and rechecks only on StageUp changes. With IsAlwaysCheck a
 * met condition can drop back to unmet.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterStageUpCondition : TaskCondition
{
	private int _characterId;
	private int _stageLevel;

    public CharacterStageUpCondition()
    {}

    public CharacterStageUpCondition(int characterId, int stageLevel, bool isAlwaysCheck = false)
    {
        _characterId = characterId;
        _stageLevel = stageLevel;
        IsAlwaysCheck = isAlwaysCheck;
    }


    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int StageLevel
    {
        get { return _stageLevel; }
        set { _stageLevel = value; }
    }

    protected override void OnEnable()
    {
        bool isStageUp = IsCharacterStageUpToStage(_characterId);

        if (isStageUp)
        {
            IsSuccess = true;
        }

        GameManager.Instance.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
    }

    protected override void OnDisable()
    {
        GameManager.Instance.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        if (changeType != CharacterChangedType.StageUp)
        {
            return;
        }

        bool isStageUp = IsCharacterStageUpToStage(_characterId);

        if (!IsSuccess && isStageUp)
        {
            IsSuccess = true;
        }
        else if (IsSuccess && IsAlwaysCheck)
        {
            if (!isStageUp)
            {
                IsSuccess = false;
            }
        }
    }

    private bool IsCharacterStageUpToStage(int characterId = 0)
    {
        bool isStageUp = false;
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;

        // A CharacterId of 0 selects the scan over all characters below. For example, StageLevel 2
        // is met if any unlocked character is at stage 2 or above; locked characters never count.
        if (_characterId != 0)
        {
            Character character = mainPlayer.FindCharacterById(_characterId);

            // A locked or missing character counts as not reached, even if its stage is high
            // enough.
            if (character != null && character.IsUnlocked
                && character.Stage >= _stageLevel)
            {
                isStageUp = true;
            }
        }
        else
        {
            List<Character> charList = mainPlayer.CharacterList;

            for (int i = 0; i < charList.Count; i++)
            {
                Character character = charList[i];
                if (!character.IsUnlocked)
                {
                    continue;
                }

                if (character.Stage >= _stageLevel)
                {
                    isStageUp = true;
                    break;
                }
            }
        }

        return isStageUp;
    }
}
