using System;
using UnityEngine;
using Table;

[Serializable]
public class CharacterQualityScore {
	public int quality;
	public int score;
}
