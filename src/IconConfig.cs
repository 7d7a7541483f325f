/*
 * One serializable row mapping ConfigId to a list of id/value pairs, which ParseIdList builds from
 * raw text and IconConfigs.GetIconId searches.
 */
using System;
using UnityEngine;

[Serializable]
public class IconConfig
{
	[SerializeField] int _configId;
	public int ConfigId {
	    get { return _configId; }
	    set { _configId = value; }
	}

	[SerializeField] IdPair[] _idList;
	public IdPair[] IdList {
	    get { return _idList; }
	    set { _idList = value; }
	}
	public void ParseIdList( string text )
	{
	    _idList = ConfigLoader.ParseArrayOfStruct<IdPair>( text );
	}
}
