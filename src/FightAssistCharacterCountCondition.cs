/*
 * Condition met when the temporary assist fight character list holds at least Count entries. It
 * checks at enable and rechecks on every assist fight character change. It reverts to unmet only
 * with IsAlwaysCheck.
 */
using UnityEngine;

public class FightAssistCharacterCountCondition : TaskCondition
{
    private int _count;

    public FightAssistCharacterCountCondition()
    {
    }

    public FightAssistCharacterCountCondition(int count, bool isAlwaysCheck = false)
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
        int count = GetAssistFightCharacterCount();
        
        if (count >= _count)
        {
            IsSuccess = true;
        }

        GameManager.Instance.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnAssitFightCharacterChange;
    }

    protected override void OnDisable()
    {
        GameManager.Instance.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnAssitFightCharacterChange;
    }
    
    private void OnAssitFightCharacterChange(BattleSystemType type)
    {
        int count = GetAssistFightCharacterCount();
        
        // With Count 2, the condition is met when the list grows to 2 and, with IsAlwaysCheck,
        // lost again if it shrinks to 1.
        if (!IsSuccess && count >= _count)
        {
            IsSuccess = true;
        }
        else if (IsSuccess && IsAlwaysCheck && count < _count)
        {
            IsSuccess = false;
        }
    }
    
    private int GetAssistFightCharacterCount()
    {
        GameManager gameManager = GameManager.Instance;
        // Counts every entry of GetAssistTempFightCharacterList, with no offset.
        var charList = gameManager.AssistCharacterMgr.GetAssistTempFightCharacterList();
        return charList.Count;
    }
}
