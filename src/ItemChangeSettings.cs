/*
 * Indexes ItemChangeSetting rows by ConfigId from a table file. GetConfigById logs a miss only
 * when Global.DEBUG is set, while FindConfigById returns null silently. The dictionary is not
 * serialized, so it is rebuilt from the list in OnAfterDeserialize and copied back into a new list
 * in OnBeforeSerialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemChangeSettings
{
    public void LoadConfig( string path )
    {
        _configs = ConfigLoader.Load<int, ItemChangeSetting>( path, "ConfigId" );
    }

    public ItemChangeSetting GetConfigById( int id )
    {
        ItemChangeSetting config = null;
        _configs.TryGetValue( id, out config );
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ItemChangeSetting config for: " + id);
        }
        return config;
    }
    
    public ItemChangeSetting FindConfigById( int id )
    {
        ItemChangeSetting config = null;
        _configs.TryGetValue( id, out config );
        return config;
    }

    private Dictionary<int, ItemChangeSetting> _configs;
    public Dictionary<int, ItemChangeSetting> Configs { get { return _configs; } }

    [ SerializeField ]
    private List<ItemChangeSetting> _configList;
    /// <summary>
    /// A repeated ConfigId in the list makes Dictionary.Add throw, leaving the dictionary only
    /// partly filled.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ItemChangeSetting>();
        for ( int i = 0; i < _configList.Count; ++i )
        {
            _configs.Add( _configList[i].ConfigId, _configList[i] );
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ItemChangeSetting>();
        _configList.AddRange( _configs.Values );
    }
}
