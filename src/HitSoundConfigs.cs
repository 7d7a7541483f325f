/*
 * Indexes HitSoundConfig rows by their WeaponMaterial key and picks a hit sound from weapon, hit
 * strength and armor. Weapon type and hit strength together form the row key, and the armor
 * material then selects an entry from that row's sound list. OnAfterDeserialize rebuilds the
 * dictionary from the serialized list, and OnBeforeSerialize flattens it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HitSoundConfigs
{
    public void LoadConfig( string path )
    {
        _configs = ConfigLoader.Load<int, HitSoundConfig>( path, "WeaponMaterial" );
    }

    public HitSoundConfig GetConfigById( int id )
    {
        HitSoundConfig config = null;
        _configs.TryGetValue( id, out config );
        if ( Global.DEBUG && config == null )
        {
            UnityEngine.Debug.LogWarning( "Failed to find HitSoundConfig config for: " + id );
        }
        return config;
    }
    
    public HitSoundConfig FindConfigById( int id )
    {
        HitSoundConfig config = null;
        _configs.TryGetValue( id, out config );
        return config;
    }

    private Dictionary<int, HitSoundConfig> _configs;
    public Dictionary<int, HitSoundConfig> Configs { get { return _configs; } }

    [ SerializeField ]
    private List<HitSoundConfig> _configList;
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, HitSoundConfig>();
        for ( int i = 0; i < _configList.Count; ++i )
        {
            _configs.Add( _configList[i].WeaponMaterial, _configList[i] );
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<HitSoundConfig>();
        _configList.AddRange( _configs.Values );
    }

    public string GetHitSound( WeaponType weaponType, HitStrengthType hitType, ArmorMaterial armorMaterial )
    {
        // The row key puts weapon type in the hundreds and hit strength below it, so weapon 3 with
        // hit strength 2 looks up 302; hit strength values must stay under 100 to avoid colliding
        // with the next weapon.
        HitSoundConfig config = GetConfigById( (int)weaponType * 100 + (int)hitType );
        if ( config == null )
        {
            if ( Global.DEBUG )
            {
                UnityEngine.Debug.LogWarning( string.Format( "Failed to get hit sound config for {0}, {1}", weaponType, hitType ) );
            }
            return string.Empty;
        }
        // Armor materials index the sound list from 1: with three sounds, material 1 returns
        // sounds[0], material 3 returns sounds[2], and material 4 fails the length check and
        // yields an empty string.
        int materialIndex = (int)armorMaterial;
        string[] sounds = config.SoundList;
        if ( materialIndex > sounds.Length )
        {
            if ( Global.DEBUG )
            {
                UnityEngine.Debug.LogWarning( string.Format( "Failed to get hit sound for {0}, {1}", config.WeaponMaterial, armorMaterial ) );
            }
            return string.Empty;
        }
        return sounds[materialIndex - 1];
    }
}
