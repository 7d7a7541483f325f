/*
 * Indexes GlobalSetting rows by ConfigID: LoadConfig fills the dictionary from a table file, and a
 * list paired with the dictionary carries the rows through Unity serialization, since only the
 * list is serialized. After deserializing, OnAfterDeserialize must run before any lookup, and
 * OnBeforeSerialize must run before saving. GetConfigById warns on a miss while FindConfigById
 * stays silent; both return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GlobalSettings
{
    public void LoadConfig( string path )
    {
        _configs = ConfigLoader.Load<int, GlobalSetting>( path, "ConfigID" );
    }

    public GlobalSetting GetConfigById( int id )
    {
        GlobalSetting config = null;
        _configs.TryGetValue( id, out config );
        if ( config == null )
        {
            // Unlike the other collections, this warning goes through Debugger and is not gated on
            // Global.DEBUG.
            Debugger.LogWarning( "Failed to find GlobalSetting config for: " + id );
        }
        return config;
    }
    
    public GlobalSetting FindConfigById( int id )
    {
        GlobalSetting config = null;
        _configs.TryGetValue( id, out config );
        return config;
    }

    private Dictionary<int, GlobalSetting> _configs;
    public Dictionary<int, GlobalSetting> Configs { get { return _configs; } }

    [ SerializeField ]
    private List<GlobalSetting> _configList;
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GlobalSetting>();
        for ( int i = 0; i < _configList.Count; ++i )
        {
            _configs.Add( _configList[i].ConfigID, _configList[i] );
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GlobalSetting>();
        _configList.AddRange( _configs.Values );
    }
}
