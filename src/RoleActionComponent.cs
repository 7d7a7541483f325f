/*
 * Plays role animations by naming Animator states after ACTION_KIND values. It remembers the last
 * requested kind and pauses the Animator by setting its speed to zero.
 */
using UnityEngine;

public class RoleActionComponent : BaseAction
{
    private ACTION_KIND m_ActionState = ACTION_KIND.stand;
    private bool m_IsPause = false;

    public ACTION_KIND AnimatonState
    {
        get { return m_ActionState; }
    }

    public static string GetTriggerName(ACTION_KIND state)
    {
        // State and trigger names must match the enum member names exactly; for example,
        // ACTION_KIND.run plays the state named run.
        return state.ToString();
    }

    public void PlayAnimation(ACTION_KIND state, bool isTrigger = false)
    {
        if (state == ACTION_KIND.kind_none)
        {
            return;
        }

        string triggerName = GetTriggerName(state);
        if(isTrigger)
            m_Animator.SetTrigger(triggerName);
        else
        {
            // Starts the state at normalized time 0, and Update(0) applies its pose now instead of
            // on the next frame.
            m_Animator.Play(triggerName, -1, 0f);
            m_Animator.Update(0f);
        }
        m_ActionState = state;
    }

    private bool IsPause
    {
        get { return m_IsPause; }
        set
        {
            m_Animator.speed = value ? 0 : 1;
            m_IsPause = value;
        }
    }


    public void SetPause(bool b)
    {
        IsPause = b;
    }


    public void ChangeAnimationState(ACTION_KIND state)
    {
        // Records the kind only; the Animator is left as it is.
        m_ActionState = state;
    }

    public float CurrentStateLength
    {
        // Looks up a clip named after the current kind, so it returns 0 unless a clip has the same
        // name as that state.
        get { return GetAnimationClipLength(m_ActionState.ToString());  }
    }

}
