/*
 * Describes one friendship level: its rank requirements and an attribute bonus, each filled from
 * config text by its own Parse method.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FriendshipLevelConfig{
	[SerializeField]
	private int _iD;
	[SerializeField]
	private FriendshipRankNeed[] _rankNeed;
	[SerializeField]
	private CharacterAttributes _attributeAdditive;
	
	public int ID { 
		get {return _iD;} 
		set {_iD = value;} 
	}
	public FriendshipRankNeed[] RankNeed { 
		get {return _rankNeed;} 
		set {_rankNeed = value;} 
	}
	public CharacterAttributes AttributeAdditive { 
		get {return _attributeAdditive;} 
		set {_attributeAdditive = value;} 
	}

	public void ParseRankNeed(string text)
	{
		_rankNeed = ConfigLoader.ParseArray<FriendshipRankNeed>(text);
	}
	public void ParseAttributeAdditive(string text)
	{
		// Each call starts from a fresh CharacterAttributes, so the bonus holds only the entries
		// from the latest text.
		_attributeAdditive = new CharacterAttributes();
		AttributeTypeValue[] values = ConfigLoader.ParseArrayOfStruct<AttributeTypeValue>(text);
		for (int i = 0; i < values.Length; i++) {
			// Percent-type values are stored scaled: a parsed value v is added as v *
			// Global.INT_TO_FLOAT_FACTOR, while other types keep v unchanged.
			if (AttributeUtil.IsPercent ((AttributeType)values[i].type)) {
				values[i].value *= Global.INT_TO_FLOAT_FACTOR;
			}
			_attributeAdditive.Add (values[i]);
		}
	}
}
