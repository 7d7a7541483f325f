/*
 * Indexes IchigoTrialSetting rows by ConfigID from a table file. GetConfigById warns on a miss
 * when Global.DEBUG is set, and FindConfigById returns null silently. The serialized list and the
 * unserialized dictionary must be kept in step: OnAfterDeserialize rebuilds the dictionary and
 * throws on a duplicate ConfigID, and OnBeforeSerialize replaces the list with the dictionary's
 * current values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IchigoTrialSettings
{
    public void LoadConfig( string path )
    {
        _configs = ConfigLoader.Load<int, IchigoTrialSetting>( path, "ConfigID" );
    }

    public IchigoTrialSetting GetConfigById( int id )
    {
        IchigoTrialSetting config = null;
        _configs.TryGetValue( id, out config );
        if ( config == null && Global.DEBUG )
        {
            Debug.LogWarning( "Failed to find IchigoTrialSetting config for: " + id );
        }
        return config;
    }
    
    public IchigoTrialSetting FindConfigById( int id )
    {
        IchigoTrialSetting config = null;
        _configs.TryGetValue( id, out config );
        return config;
    }

    private Dictionary<int, IchigoTrialSetting> _configs;
    public Dictionary<int, IchigoTrialSetting> Configs { get { return _configs; } }

    [ SerializeField ]
    private List<IchigoTrialSetting> _configList;
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, IchigoTrialSetting>();
        for ( int i = 0; i < _configList.Count; ++i )
        {
            _configs.Add( _configList[i].ConfigID, _configList[i] );
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<IchigoTrialSetting>();
        _configList.AddRange( _configs.Values );
    }
}
