/*
 * Gives an object a press-and-release scale animation with one TweenScale. Start records the
 * resting scale and its pressed size, then OnMouseDown tweens down and OnMouseUp tweens back. Each
 * of the two rewrites the tween's endpoints, duration and curve before playing.
 */
using UnityEngine;

public class BuildingTween : MonoBehaviour {
	Vector3 _from;
	Vector3 _to;
	TweenScale _ts;

	public float scaleRate = 0.9f;
	public float pressDuration = 0.2f;
	public AnimationCurve pressCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public float relaseDuration = 0.2f;
	public AnimationCurve relaseCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

	void Start()
	{
		_from = transform.localScale;
		// For example, a scale of (2, 2, 2) with scaleRate 0.9 presses down to (1.8, 1.8, 1.8). All
		// three axes are kept, because the fields are Vector3.
		_to = _from * scaleRate;
		
		_ts = GetComponent<TweenScale>();
		if(_ts == null)
		{
			_ts = gameObject.AddComponent<TweenScale>();
		}
		_ts.style = UITweener.Style.Once;
		// The release tween plays once at start, so the object grows from its pressed size to its
		// resting scale.
		OnMouseUp();
	}

	public void OnMouseDown()
	{
		_ts.ResetToBeginning();
		_ts.from = _from;
		_ts.to = _to;
		_ts.duration = pressDuration;
		_ts.animationCurve = pressCurve;
		_ts.PlayForward();
	}

	public void OnMouseUp()
	{
		_ts.ResetToBeginning();
		_ts.from = _to;
		_ts.to = _from;
		_ts.duration = relaseDuration;
		_ts.animationCurve = relaseCurve;
		_ts.PlayForward();
	}
}
