/*
 * Indexes ItemComposeConfig recipes by ID for lookup and also hands out the whole serialized list.
 * GetConfigById warns on a miss when Global.DEBUG is set, while FindConfigById returns null
 * quietly. OnAfterDeserialize and OnBeforeSerialize move rows between the serialized list and the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemComposeConfigs
{
    public void LoadConfig( string path )
    {
        _configs = ConfigLoader.Load<int, ItemComposeConfig>( path, "ID" );
    }

    public ItemComposeConfig GetConfigById( int id )
    {
        ItemComposeConfig config = null;
        _configs.TryGetValue( id, out config );
        if ( Global.DEBUG && config == null )
        {
            Debug.LogWarning( "Failed to find ItemComposeConfig config for: " + id );
        }
        return config;
    }
    
    public ItemComposeConfig FindConfigById( int id )
    {
        ItemComposeConfig config = null;
        _configs.TryGetValue( id, out config );
        return config;
    }

    private Dictionary<int, ItemComposeConfig> _configs;
    public Dictionary<int, ItemComposeConfig> Configs { get { return _configs; } }

    [ SerializeField ]
    private List<ItemComposeConfig> _configList;
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ItemComposeConfig>();
        for ( int i = 0; i < _configList.Count; ++i )
        {
            _configs.Add( _configList[i].ID, _configList[i] );
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ItemComposeConfig>();
        _configList.AddRange( _configs.Values );
    }

    /// <summary>
    /// Returns the stored list itself rather than a copy, so changes made by callers alter it.
    /// LoadConfig does not touch the list, so it reflects the rows only as of the last
    /// deserialization or OnBeforeSerialize call.
    /// </summary>
    public List<ItemComposeConfig> GetItemComposeList()
    {
         return _configList;
    }
}
