/*
 * Indexes IconConfig rows by ConfigId and resolves icons in two steps: an icon system picks the
 * row, then an icon id picks a pair inside it. Lookups return null or -1 instead of throwing, with
 * warnings only when Global.DEBUG is set. OnBeforeSerialize and OnAfterDeserialize carry the rows
 * through Unity serialization by moving them between the list and the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IconConfigs
{
    public void LoadConfig( string path )
    {
        _configs = ConfigLoader.Load<int, IconConfig>( path, "ConfigId" );
    }

    public IconConfig GetConfigById( int id )
    {
        IconConfig config = null;
        _configs.TryGetValue( id, out config );
        if ( Global.DEBUG && config == null )
        {
            Debug.LogWarning( "Failed to find IconConfig config for: " + id );
        }
        return config;
    }
    
    public IconConfig FindConfigById( int id )
    {
        IconConfig config = null;
        _configs.TryGetValue( id, out config );
        return config;
    }

    private Dictionary<int, IconConfig> _configs;
    public Dictionary<int, IconConfig> Configs { get { return _configs; } }

    [ SerializeField ]
    private List<IconConfig> _configList;
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, IconConfig>();
        for ( int i = 0; i < _configList.Count; ++i )
        {
            _configs.Add( _configList[i].ConfigId, _configList[i] );
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<IconConfig>();
        _configList.AddRange( _configs.Values );
    }

    /// <summary>
    /// For example, a system whose enum value is 5 selects row 5, and if that row's IdList holds
    /// {12→300}, iconId 12 returns 300. The first matching pair wins, and a miss at either step
    /// returns -1.
    /// </summary>
    public int GetIconId( IconSystemId id, int iconId )
    {
        IconConfig config = GetConfigById( (int)id );
        if ( config == null )
        {
            if ( Global.DEBUG )
            {
                Debug.LogWarning( string.Format( "Failed to find icon {0} config.", id ) );
            }
            return -1;
        }
        for ( int i = 0; i < config.IdList.Length; ++i )
        {
            if ( config.IdList[i].id == iconId )
            {
                return config.IdList[i].value;
            }
        }
        if ( Global.DEBUG )
        {
            Debug.LogWarning( string.Format( "Failed to find icon {0}, {1} config.", id, iconId ) );
        }
        return -1;
    }
}
