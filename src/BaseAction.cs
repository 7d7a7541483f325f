/*
 * Gives role components the animation clips of the Animator on the same object, looked up by index
 * or by clip name, together with their lengths. Awake caches the Animator and the BaseRole, so
 * every lookup needs Awake to have run first.
 */
using UnityEngine;
using System;

public class BaseAction : MonoBehaviour
{
    protected Animator m_Animator;
    protected BaseRole m_Role;

    protected virtual void Awake()
    {
        m_Role = GetComponent<BaseRole>();
        m_Animator = GetComponent<Animator>();
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Returns null when the Animator has no controller; the other lookups treat that as zero
    /// clips.
    /// </summary>
    public AnimationClip [] GetAnimationClips()
    {
        if (m_Animator.runtimeAnimatorController != null)
        {
            return m_Animator.runtimeAnimatorController.animationClips;
        }
        return null;
    }

    public int GetAnimationClipsCount()
    {
        var animationClips = GetAnimationClips();
        return animationClips != null ? animationClips.Length : 0;
    }

    public AnimationClip GetAnimationClip(int index)
    {
        // An out-of-range index returns null; for example, index 3 with 3 clips.
        if (index < 0 || index >= GetAnimationClipsCount())
        {
            return null;
        }
        return GetAnimationClips()[index];
    }

    public AnimationClip FindAnimationClip(string name)
    {
        AnimationClip[] animationClips = GetAnimationClips();
        if (animationClips == null)
        {
            return null;
        }
        // Returns the first clip whose name matches exactly, or null.
        return Array.Find(animationClips, c => c.name == name);
    }

    /// <summary>
    /// The length is in seconds. A result of 0 means the clip was not found, which cannot be told
    /// apart from a zero-length clip.
    /// </summary>
    public float GetAnimationClipLength(int index)
    {
        AnimationClip animationClip = GetAnimationClip(index);
        if (animationClip != null)
        {
            return animationClip.length;
        }
        return 0;
    }

    public float GetAnimationClipLength(string name)
    {
        AnimationClip animationClip = FindAnimationClip(name);
        if (animationClip != null)
        {
            return animationClip.length;
        }
        return 0;
    }
}
