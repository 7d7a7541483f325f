/*
 * Runs onFightStart only once the effect has finished and the level reports PVP3 spawning done;
 * whichever of OnEffectPlayOver or OnFight comes last fires it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVP3StartTrigger : MonoBehaviour
{
	public List<EventDelegate> onFightStart;

	private bool _isEffectPlayOver;

	void OnEnable()
	{
		this._isEffectPlayOver = false;
	}

	public void OnEffectPlayOver()
	{
		this._isEffectPlayOver = true;
		this.OnFight();
	}

	public void OnFight()
	{
		if(!this._isEffectPlayOver || !Singleton<LevelManager>.Instance.IsPVP3SpawnFinish)
		{
			return;
		}
		EventDelegate.Execute(this.onFightStart);
	}
}
