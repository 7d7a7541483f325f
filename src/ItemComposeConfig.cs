/*
 * One serializable compose recipe keyed by ID. ParseSynthesisNeedItem replaces its required-item
 * array with the RewardItem entries that ConfigLoader.ParseArrayOfStruct builds from the raw text.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemComposeConfig
{
	[SerializeField] int _iD;
	/// <summary> : 唯一ID </summary>
	public int ID {
	    get { return _iD; }
	    set { _iD = value; }
	}

	[SerializeField] RewardItem[] _synthesisNeedItem;
	/// <summary> : 需要合成道具（key、value还是数组）</summary>
	public RewardItem[] SynthesisNeedItem {
	    get { return _synthesisNeedItem; }
	    set { _synthesisNeedItem = value; }
	}
	public void ParseSynthesisNeedItem( string text )
	{
	    _synthesisNeedItem = ConfigLoader.ParseArrayOfStruct<RewardItem>( text );
	}
}
