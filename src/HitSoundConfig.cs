/*
 * One hit-sound row keyed by WeaponMaterial. ParseSoundList splits the ';'-separated cell into
 * sound names, which HitSoundConfigs.GetHitSound indexes by armor material starting at 1.
 */
using System;
using UnityEngine;

[Serializable]
public class HitSoundConfig
{
    [SerializeField]
    private int _weaponMaterial;
    public int WeaponMaterial {
        get { return _weaponMaterial; }
        set { _weaponMaterial = value; }
    }

    [SerializeField]
    private string[] _soundList;
    public string[] SoundList
    {
        get { return _soundList; }
        set { _soundList = value; }
    }

    public void ParseSoundList( string text )
    {
        _soundList = text.Split( new char[] { ';' } );
    }
}
