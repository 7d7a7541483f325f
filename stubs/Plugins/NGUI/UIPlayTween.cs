// Stand-in of the NGUI UI library (not NGUI): UIPlayTween with the project's PlayForward, PlayReverse and ForceStop; plays the target's tweeners of its group and runs onFinished when all have finished.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public class UIPlayTween : MonoBehaviour
{
	/// <summary>The UIPlayTween whose onFinished is running.</summary>
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public bool resetIfDisabled;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UITweener[] mTweens = new UITweener[0];
	int mActive;
	bool mForward;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Play(true); }

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Plays the target's tweeners of tweenGroup; with none to play, onFinished runs at once.</summary>
	public void Play(bool forward)
	{
		mActive = 0;
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}
		if (playDirection == Direction.Reverse) forward = !forward;
		mForward = forward;
		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (UITweener tw in mTweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			if (playDirection == Direction.Toggle) { tw.Toggle(); continue; }
			if (resetOnPlay || (resetIfDisabled && !tw.enabled)) { tw.Play(forward); tw.ResetToBeginning(); }
			tw.Play(forward);
		}
		if (mActive == 0) { mActive = 1; OnFinished(); }
	}

	/// <summary>Project addition: stops the tweeners it played; onFinished will not run for that play.</summary>
	public void ForceStop()
	{
		mActive = 0;
		foreach (UITweener tw in mTweens)
		{
			if (tw == null) continue;
			EventDelegate.Remove(tw.onFinished, OnFinished);
			if (tw.tweenGroup == tweenGroup) tw.ForceStop();
		}
	}

	void OnFinished()
	{
		if (--mActive != 0 || current != null) return;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
			if ((disableWhenFinished == DisableCondition.DisableAfterForward && mForward) ||
				(disableWhenFinished == DisableCondition.DisableAfterReverse && !mForward))
				NGUITools.SetActive(tweenTarget != null ? tweenTarget : gameObject, false);
		}
		finally { current = null; }
	}
}
