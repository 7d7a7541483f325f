/*
 * Serializable skill id with its own enhancement factor, later added into damage.
 */
using System;
using UnityEngine;

[Serializable]
public struct Skill
{
	public int id;

	public float enhanceFactor;

	public Skill(int id, float enhanceFactor)
	{
		this.id = id;
		this.enhanceFactor = enhanceFactor;
	}
}
