/*
 * Indexes IchigoTrialSphereConfig rows by ConfigID, loaded from a table file through
 * ConfigLoader.Load. GetConfigById and FindConfigById both return null on a miss, and the first
 * also logs when Global.DEBUG is set. Only the list is serialized, so after deserialization the
 * dictionary is null until OnAfterDeserialize rebuilds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IchigoTrialSphereConfigs
{
    public void LoadConfig( string path )
    {
        _configs = ConfigLoader.Load<int, IchigoTrialSphereConfig>( path, "ConfigID" );
    }

    public IchigoTrialSphereConfig GetConfigById( int id )
    {
        IchigoTrialSphereConfig config = null;
        _configs.TryGetValue( id, out config );
        if ( config == null && Global.DEBUG )
        {
            Debug.LogWarning( "Failed to find IchigoTrialSphereConfig config for: " + id );
        }
        return config;
    }
    
    public IchigoTrialSphereConfig FindConfigById( int id )
    {
        IchigoTrialSphereConfig config = null;
        _configs.TryGetValue( id, out config );
        return config;
    }

    private Dictionary<int, IchigoTrialSphereConfig> _configs;
    public Dictionary<int, IchigoTrialSphereConfig> Configs { get { return _configs; } }

    [ SerializeField ]
    private List<IchigoTrialSphereConfig> _configList;
    /// <summary>
    /// Starts from a new dictionary on each call, so repeated calls do not pile up rows, but a
    /// ConfigID that appears twice in the list makes Dictionary.Add throw.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, IchigoTrialSphereConfig>();
        for ( int i = 0; i < _configList.Count; ++i )
        {
            _configs.Add( _configList[i].ConfigID, _configList[i] );
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<IchigoTrialSphereConfig>();
        _configList.AddRange( _configs.Values );
    }
}
