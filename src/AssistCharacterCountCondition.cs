/*
 * Task condition that is met when the player's own assist characters, minus one, reach Count. It
 * checks at enable and rechecks on every assist list change. With IsAlwaysCheck it can revert to
 * unmet.
 */
using UnityEngine;

public class AssistCharacterCountCondition : TaskCondition
{
    private int _count;

    public AssistCharacterCountCondition()
    {
    }

    public AssistCharacterCountCondition(int count, bool isAlwaysCheck = false)
    {
        _count = count;
        IsAlwaysCheck = isAlwaysCheck;
    }


    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    protected override void OnEnable()
    {
        int count = GetAssitCharacterCount();

        if (count >= _count)
        {
            IsSuccess = true;
        }

        GameManager.Instance.AssistCharacterMgr.OnAssitCharacterListChangeEvent += OnAssitCharacterListChange;
    }

    protected override void OnDisable()
    {
        GameManager.Instance.AssistCharacterMgr.OnAssitCharacterListChangeEvent -= OnAssitCharacterListChange;
    }

    private void OnAssitCharacterListChange(AssistCharacterGroup type)
    {
        int count = GetAssitCharacterCount();

        if (!IsSuccess && count >= _count)
        {
            IsSuccess = true;
        }
        else if (IsSuccess && IsAlwaysCheck && count < _count)
        {
            IsSuccess = false;
        }
    }

    private int GetAssitCharacterCount()
    {
        AssistCharacterMgr mgr = GameManager.Instance.AssistCharacterMgr;
        int count = mgr.GetAssistCharacterList(AssistCharacterGroup.SelfCharacter).Count;

        // One less than the SelfCharacter list size: 4 entries give 3, which meets a Count of 3
        // but not 4.
        return count-1;
    }
}
