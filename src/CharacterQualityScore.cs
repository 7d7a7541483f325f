/*
 * Serializable pair of integers linking a quality value to a score.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterQualityScore {
	public int quality;
	public int score;
}
